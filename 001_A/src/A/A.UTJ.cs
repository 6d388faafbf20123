/*
 * Binds one menu tile inside a KP container. The constructor finds the title, subtitle, icon,
 * background, text layout and button views by id and styles them from the HQI settings and Style;
 * if settings is null it returns at once and leaves every field null. BJ(ApplicationItem, Color)
 * must then run to bind an item: it sets tags, click handlers, the icon and the texts. The
 * button's touch handler drives selection through JJ and IJ and raises the item click on release.
 * Dispose releases the drawables, detaches handlers, destroys the views and clears the view, item
 * and context references.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
	internal sealed class UTJ : IDisposable
	{
		private KP container;
		private TextView titleView;
		private TextView subtitleView;
		private Button button;
		private DWImageView backgroundImage;
		private LinearLayout textLayout;
		private DWImageView iconImage;
		private HQI settings;
		/// <summary>
		/// Used through TypedTarget to start activities on click; Dispose clears its target.
		/// </summary>
		private GenericWeakReference<Context> contextReference;
		private ApplicationItem item;
		/// <summary>
		/// Button bounds captured on Down, in parent coordinates; Move tests the touch point
		/// against them.
		/// </summary>
		private Rect touchBounds;
		private bool touchMovedOutside;
		private DWStateListDrawable backgroundDrawable;
		private DWStateListDrawable iconDrawable;
		private Style style;

		internal UTJ(Context context, Style style, HQI settings, KP container, bool initImages = true)
		{
			if (settings == null)
			{
				return;
			}
			OQI.J(style);
			Style = style;
			contextReference = new GenericWeakReference<Context>(context);
			this.container = container;
			this.settings = settings;
			// Width budget for aspect-scaled images; Math.Max keeps the divisor at least 1, e.g.
			// FJ 2 gives 320/2 = 160 before conversion by Theme.ConvertDimension, and FJ 0.5 still gives 320.
			int maxWidth = Theme.ConvertDimension(320f / Math.Max(1f, settings.FJ));
			titleView = container.X<TextView>(2131427560);
			if (!AndroidExtensions.aax(titleView))
			{
				// A value of 0 leaves the view's max lines as they are; exactly 1 also switches
				// the title to single-line mode.
				if (settings.MaxLinesTitle != 0)
				{
					titleView.SetMaxLines(settings.MaxLinesTitle);
				}
				titleView.SetSingleLine(settings.MaxLinesTitle == 1);
				titleView.SetIncludeFontPadding(false);
				titleView.SetTextColor(style.TitleColor);
			}
			subtitleView = container.X<TextView>(2131427561);
			if (!AndroidExtensions.aax(subtitleView))
			{
				subtitleView.SetIncludeFontPadding(false);
				subtitleView.SetTextColor(style.SubTitleColor);
				AndroidExtensions.C(subtitleView, style, "");
			}
			iconImage = container.X<DWImageView>(2131427593);
			backgroundImage = container.X<DWImageView>(2131427666);
			textLayout = container.X<LinearLayout>(2131427667);
			if (!AndroidExtensions.aax(titleView))
			{
				// A title size of 0 hides the title, but Invisible still keeps its space in the
				// layout.
				if (settings.O == 0f)
				{
					titleView.Visibility = ViewStates.Invisible;
				}
				else
				{
					titleView.Visibility = ViewStates.Visible;
					titleView.TextSize = settings.O;
				}
				if (settings.H)
				{
					titleView.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
				}
				AndroidExtensions.C(titleView, style, "");
			}
			List<KeyValuePair<int, int>> titleColors = new List<KeyValuePair<int, int>>();
			// The 16842913 pair comes first and the 0 pair holds plain TitleColor; the first color
			// comes from BJ(Color, Color) over TitleColor and a style lookup.
			titleColors.Add(new KeyValuePair<int, int>(16842913, (int)BJ(style.TitleColor, style.C(UXG.I(82375), RVJ.G(style.TitleColor, 0.35f)))));
			titleColors.Add(new KeyValuePair<int, int>(0, (int)style.TitleColor));
			AndroidExtensions.NotDestroyed(titleView, delegate(TextView view)
			{
				view.SetTextColor(RVJ.G(titleColors.ToArray()));
			});
			if (!AndroidExtensions.aax(iconImage))
			{
				// UJ makes the icon wrap its height instead of filling. The padding in settings.Z
				// is replaced only after ULJ.W has used it, and the change is written to the
				// passed-in settings, so the icon MaxSize computed later subtracts the new
				// padding.
				ULJ.W(iconImage, settings.Z, settings.T, new FrameLayout.LayoutParams(-1, settings.UJ ? (-2) : (-1)));
				if (settings.UJ)
				{
					settings.Z = DWPadding.cz_;
					iconImage.ImageScaleType = DWImageView.RT.I;
				}
			}
			// The background is set up only when V or R is non-empty. Without R, V is loaded as a
			// plain URL; otherwise R and V become the two states of a state list.
			if (!string.IsNullOrEmpty(settings.V) || !string.IsNullOrEmpty(settings.R))
			{
				if (!AndroidExtensions.aax(backgroundImage))
				{
					ULJ.W(backgroundImage, settings.W, settings.U, new FrameLayout.LayoutParams(-1, -1));
					if (string.IsNullOrEmpty(settings.R))
					{
						backgroundImage.ImageUrl = settings.V;
					}
					else
					{
						backgroundDrawable = new DWStateListDrawable();
						if (initImages)
						{
							if (settings.U == DWAlignment.ScaleAspectFill || settings.U == DWAlignment.ScaleAspectFit)
							{
								// The height is 1 and the width is reduced by the horizontal
								// padding, e.g. maxWidth 320 with left and right padding of 10
								// gives 300. This applies only for aspect fill or fit when
								// initImages is true.
								backgroundDrawable.MaxSize = new System.Drawing.Size(maxWidth - settings.W.Left - settings.W.Right, 1);
							}
						}
						backgroundDrawable.AddState(backgroundImage, 16842913, settings.R, default(Color), default(Color), CacheMode.Lru, default(Color));
						backgroundDrawable.AddState(backgroundImage, 0, settings.V, default(Color), default(Color), CacheMode.Lru, default(Color));
						backgroundImage.WLI(backgroundDrawable);
					}
				}
			}
			// EJ chooses whether the background or the icon is raised in its parent.
			if (settings.EJ)
			{
				AndroidExtensions.NotDestroyed(backgroundImage, new Action<DWImageView>(BringBackgroundToFront));
			}
			else
			{
				AndroidExtensions.NotDestroyed(iconImage, new Action<DWImageView>(BringIconToFront));
			}
			if (!AndroidExtensions.aax(textLayout))
			{
				textLayout.LayoutParameters = ULJ.W(new FrameLayout.LayoutParams(-1, -2), settings.X, settings.Y, GravityFlags.Left | GravityFlags.CenterVertical);
				textLayout.BringToFront();
				// Hide also removes the text block from the layout with Gone.
				if (settings.Y == DWAlignment.Hide)
				{
					textLayout.Visibility = ViewStates.Gone;
				}
			}
			GravityFlags textGravity = ULJ.W(settings.Y, GravityFlags.Left | GravityFlags.CenterVertical);
			AndroidExtensions.NotDestroyed<TextView, GravityFlags>(titleView, view => view.Gravity = textGravity);
			AndroidExtensions.NotDestroyed<TextView, GravityFlags>(subtitleView, view => view.Gravity = textGravity);
			button = container.X<Button>(2131427668);
			if (!AndroidExtensions.aax(button))
			{
				// Only Touch is attached here; Click handlers are added by BJ(ApplicationItem,
				// Color).
				button.Touch += OnButtonTouch;
			}
			// iconDrawable exists only when YJ is false, the only case in which
			// BJ(ApplicationItem, Color) uses it.
			if (!settings.YJ)
			{
				iconDrawable = new DWStateListDrawable();
				if (initImages)
				{
					if (settings.T == DWAlignment.ScaleAspectFill || settings.T == DWAlignment.ScaleAspectFit)
					{
						iconDrawable.MaxSize = new System.Drawing.Size(maxWidth - settings.Z.Left - settings.Z.Right, 1);
					}
				}
			}
		}

		public KP Container
		{
			get
			{
				return container;
			}
		}

		public TextView TitleView
		{
			get
			{
				return titleView;
			}
		}

		public Style Style
		{
			get
			{
				return style;
			}
			protected set
			{
				style = value;
			}
		}

		/// <summary>
		/// Alpha combines as 1 - (1 - aJ)(1 - aI). Two alphas of 128 give 1 - 0.498 * 0.498 =
		/// 0.752, and times 256 that is 192; two opaque colors give 256, capped to 255. The weight
		/// passed with the colors is (255 - I.A) / 255, so it is 0 for an opaque I.
		/// </summary>
		internal static Color BJ(Color J, Color I)
		{
			float num = 1f - (1f - (float)J.A / 255f) * (1f - (float)I.A / 255f);
			int a = Math.Min(255, (int)(num * 256f));
			return RVJ.G(I, J, (255 - I.A) / 255f, a);
		}

		/// <summary>
		/// Unhooks the touch and click handlers and detaches the button and subtitle from their
		/// parents.
		/// </summary>
		public void BJ()
		{
			button.Touch -= OnButtonTouch;
			button.Click -= OnItemClick;
			container.Click -= OnItemClick;
			AndroidExtensions.RemoveFromParent(button);
			AndroidExtensions.RemoveFromParent(subtitleView);
		}

		/// <summary>
		/// Exceptions here are caught and passed to GMI.O; IJ, its counterpart, does not catch.
		/// </summary>
		public void JJ()
		{
			try
			{
				backgroundImage.Selected = true;
				titleView.Selected = true;
				iconImage.Selected = true;
				if (settings.YJ)
				{
					button.Selected = true;
				}
			}
			catch (Exception ex)
			{
				GMI.O(ex);
			}
		}

		public void IJ()
		{
			backgroundImage.Selected = false;
			titleView.Selected = false;
			iconImage.Selected = false;
			if (settings.YJ)
			{
				button.Selected = false;
			}
		}

		/// <summary>
		/// Down stores the bounds, clears touchMovedOutside and selects. Move selects while inside,
		/// and deselects and sets the flag once outside. Cancel only deselects. Up deselects and
		/// fires OnItemClick unless the last Move was outside. Moving out and back in clears the
		/// flag, so the release still clicks.
		/// </summary>
		private void OnButtonTouch(object sender, View.TouchEventArgs e)
		{
			View view = (View)sender;
			MotionEventActions action = e.Event.Action;
			if (action == MotionEventActions.Down)
			{
				touchBounds = new Rect(view.Left, view.Top, view.Right, view.Bottom);
				touchMovedOutside = false;
				JJ();
				return;
			}
			if (action == MotionEventActions.Up)
			{
				IJ();
				if (!touchMovedOutside)
				{
					OnItemClick(this, EventArgs.Empty);
					return;
				}
			}
			else
			{
				if (action == MotionEventActions.Cancel)
				{
					IJ();
					return;
				}
				if (action == MotionEventActions.Move)
				{
					// Touch coordinates are relative to the view, while touchBounds holds
					// Left/Top/Right/Bottom in parent coordinates, so the view's Left/Top are
					// added before the test.
					if (touchBounds.Contains(view.Left + (int)e.Event.GetX(), view.Top + (int)e.Event.GetY()))
					{
						JJ();
						touchMovedOutside = false;
						return;
					}
					IJ();
					touchMovedOutside = true;
				}
			}
		}

		public void BJ(ApplicationItem menuItem, Color color)
		{
			item = menuItem;
			// The item Id string is stored as tag on both the button and the container, and both
			// are wired to OnItemClick.
			button.Tag = (Java.Lang.Object)menuItem.Id.ToString();
			button.Click += OnItemClick;
			container.Tag = (Java.Lang.Object)menuItem.Id.ToString();
			container.Click += OnItemClick;
			// No icon work is done when the icon view is Gone. Without YJ the icon gets a state
			// list whose 16842913 entry is tinted with color, blended through BJ(Color, Color)
			// with IconColor when NW.MG.X.R accepts the image. With YJ the color goes on the
			// button background instead.
			if (iconImage.Visibility != ViewStates.Gone)
			{
				if (!settings.YJ)
				{
					Color selectedColor = NW.MG.X.R(menuItem.Image) ? BJ(Style.IconColor, color) : color;
					iconDrawable.AddState(iconImage, 16842913, menuItem.Image, default(Color), selectedColor, CacheMode.Persistent, default(Color));
					iconDrawable.AddState(iconImage, 0, menuItem.Image, Style.IconColor, default(Color), CacheMode.Persistent, default(Color));
					iconImage.WLI(iconDrawable);
				}
				else
				{
					StateListDrawable background = new StateListDrawable();
					background.AddState(new int[1] { 16842913 }, new ColorDrawable(color));
					button.SetBackgroundDrawable(background);
					iconImage.ImageUrl = menuItem.Image;
				}
			}
			AndroidExtensions.abb(titleView, menuItem.Caption, false);
			AndroidExtensions.abb(subtitleView, menuItem.Hint ?? string.Empty, false);
			// The subtitle collapses with Gone when the hint is null or empty.
			subtitleView.Visibility = (!string.IsNullOrEmpty(menuItem.Hint) ? ViewStates.Visible : ViewStates.Gone);
		}

		private void OnItemClick(object sender, EventArgs e)
		{
			// Before BJ(ApplicationItem, Color) has bound an item, a click does nothing.
			if (item != null)
			{
				contextReference.TypedTarget.StartActivity(HX.QJ(contextReference.TypedTarget, item));
			}
		}

		/// <summary>
		/// Drawables are released against their image views first, then handlers are detached while
		/// the views still exist, then the views are destroyed and the fields nulled.
		/// </summary>
		public void Dispose()
		{
			if (!AndroidExtensions.C(backgroundDrawable))
			{
				AndroidExtensions.C(backgroundDrawable, backgroundImage);
				backgroundDrawable = null;
			}
			if (!AndroidExtensions.C(iconDrawable))
			{
				AndroidExtensions.C(iconDrawable, iconImage);
				iconDrawable = null;
			}
			AndroidExtensions.NotDisposed(container, new Action<KP>(DetachContainer));
			AndroidExtensions.NotDisposed(button, new Action<Button>(DetachButton));
			if (contextReference != null)
			{
				contextReference.Target = null;
			}
			AndroidExtensions.Destroy(container);
			AndroidExtensions.Destroy(titleView);
			AndroidExtensions.Destroy(subtitleView);
			AndroidExtensions.Destroy(button);
			AndroidExtensions.Destroy(backgroundImage);
			AndroidExtensions.Destroy(textLayout);
			AndroidExtensions.Destroy(iconImage);
			container = null;
			titleView = null;
			subtitleView = null;
			button = null;
			backgroundImage = null;
			textLayout = null;
			iconImage = null;
			item = null;
			contextReference = null;
		}

		private static void BringBackgroundToFront(DWImageView image)
		{
			image.BringToFront();
		}

		private static void BringIconToFront(DWImageView image)
		{
			image.BringToFront();
		}

		/// <summary>
		/// Used by Dispose through NotDisposed.
		/// </summary>
		private void DetachContainer(KP view)
		{
			view.Click -= OnItemClick;
		}

		private void DetachButton(Button view)
		{
			view.Touch -= OnButtonTouch;
			view.Click -= OnItemClick;
			AndroidExtensions.Destroy(view);
		}
	}
}
