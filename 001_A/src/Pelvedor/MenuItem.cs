/*
 * Wraps one inflated menu cell view. The constructor looks up the cell's title, subtitle, icon,
 * item image, text block and button, then styles and arranges them from MenuLayoutData and Style.
 * BindMenuIem attaches an ApplicationItem: it fills the text and icon states and wires clicks that
 * start the item's activity through UIManager. Select and Deselect set the selected state that the
 * state-list drawables and colour lists react to; touch tracking on the button drives them.
 * MakeTabItem strips click handling, the button and the subtitle for tab use, and Dispose releases
 * drawables, unhooks handlers and destroys the views.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Java.Lang;
using Boolean = Java.Lang.Boolean;
using Console = System.Console;
using Exception = System.Exception;
using Math = System.Math;
using Object = Java.Lang.Object;
using Rect = Android.Graphics.Rect;
using Size = System.Drawing.Size;
using String = System.String;

namespace Pelvedor
{
	class MenuItem : IDisposable
	{
		#region Variables

		public BaseView View
		{
			get { return view; }
		}

		public TextView TextView
		{
			get { return text1; }
		}

		BaseView view;

		TextView text1;
		TextView text2;
		Button buttonView;

		DWImageView itemImage;
		LinearLayout textBlock;

		DWImageView icon;

		MenuLayoutData menuLayout;
		/// <summary>
		/// Held weakly, so this cell does not by itself keep the context alive; Dispose clears the
		/// target.
		/// </summary>
		GenericWeakReference<Context> context;
		ApplicationItem item;

		/// <summary>
		/// Bounds of the button at touch down, in parent coordinates. Move uses them to tell
		/// whether the finger has left the button.
		/// </summary>
		Rect rectOfClickView;
		bool isFingerOutsideView = false;

		public Style Style { get; protected set; }

		#endregion

		#region Highlight Computation Methods

		/// <summary>
		/// Combines alphas as 1 - (1 - a1)(1 - a2). With c fully opaque the product is 0, so
		/// fractionOne is 1 and opacity 256 is clamped to 255. With an overlay alpha of 89,
		/// MixColor gets a weight of (255 - 89) / 255, about 0.65.
		/// </summary>
		internal static global::Android.Graphics.Color ColorWithOverlayColor(global::Android.Graphics.Color c, global::Android.Graphics.Color overlay)
		{
			var fractionOne = (1 - (1 - c.A / 255.0f) * (1 - (overlay.A / 255.0f)));
			var opacity = Math.Min(255, (int)(fractionOne * 256));
			return ColorUtil.MixColor(overlay, c, (255 - overlay.A) / 255.0f, opacity);
		}

		#endregion

		internal MenuItem(Context context, Style style, MenuLayoutData m, BaseView view, bool calcMaxSize = true)
		{
			// Without layout data the constructor returns before any lookup, leaving the view
			// fields null.
			if (m == null)
				return;

			Arg.NotNull(style);
			Style = style;

			this.context = new GenericWeakReference<Context>(context);
			this.view = view;
			menuLayout = m;

			// Width budget for one cell: 320 divided by the column count, with counts below 1
			// treated as 1. For example, 3 columns give 106.67 before Theme.ConvertDimension. It
			// later caps the widths of scaled images.
			int size = Theme.ConvertDimension(320f / Math.Max(1f, m.Columns));

			text1 = view.FindView<TextView>(Resource.Id.kpi_text1); 

			if (!text1.IsDestroyed())
			{
				// A MaxLinesTitle of 0 leaves the line limit unchanged; only 1 makes the title
				// single-line.
				if (m.MaxLinesTitle != 0)
					text1.SetMaxLines(m.MaxLinesTitle);
				text1.SetSingleLine(m.MaxLinesTitle == 1);
				text1.SetIncludeFontPadding(false);
				text1.SetTextColor(style.TitleColor);
			}

			text2 = view.FindView<TextView>(Resource.Id.kpi_text2);
			if (!text2.IsDestroyed())
			{
				text2.SetIncludeFontPadding(false);
				text2.SetTextColor(style.SubTitleColor);
				text2.SetFont(style);
			}

			icon = view.FindView<DWImageView>(Resource.Id.kpi_icon);

			itemImage = view.FindView<DWImageView>(Resource.Id.kpi_itemImage);

			textBlock = view.FindView<LinearLayout>(Resource.Id.kpi_text);

			if (!text1.IsDestroyed())
			{
				// A FontSize of 0 hides the title but keeps its space, since it is Invisible
				// rather than Gone.
				if (m.FontSize == 0)
					text1.Visibility = ViewStates.Invisible;
				else
				{
					text1.Visibility = ViewStates.Visible;
					text1.TextSize = m.TextSizeForAndroid;
				}
				
				if (m.boldFont)
				{
					text1.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
				}

				text1.SetFont(style);
			}

			// The selected title colour is the title colour under the CellSelectionColor overlay,
			// which falls back to the title colour at 35% alpha. The entry keyed 0 covers every
			// other state.
			var colorStates = new List<KeyValuePair<int, int>>();
			colorStates.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StateSelected,
				(int) ColorWithOverlayColor(style.TitleColor,
					style.ColorWithFallback("CellSelectionColor", ColorUtil.FromAlpha(style.TitleColor, 0.35f)))));
			colorStates.Add(new KeyValuePair<int, int>(0, (int) style.TitleColor));

			text1.NotDestroyed(t => t.SetTextColor(ColorUtil.CreateColorStateList(colorStates.ToArray())));

			if (!icon.IsDestroyed())
			{
				icon.ApplyAlignmentAndPadding(m.IconPadding, m.IconAlignment,
					new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
						m.DynamicRowHeight ? ViewGroup.LayoutParams.WrapContent : ViewGroup.LayoutParams.MatchParent));
				// Dynamic row height lets the icon set the row height. Its padding is zeroed on
				// the shared MenuLayoutData, so later cells built from the same data, and the icon
				// size cap below, see zero icon padding.
				if (m.DynamicRowHeight)
				{
					m.IconPadding = DWPadding.Zero;
					icon.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
				}
			}

			if (!string.IsNullOrEmpty(m.itemImageId) || !string.IsNullOrEmpty(m.itemImagePressedId))
			{
				if (!itemImage.IsDestroyed())
				{
					itemImage.ApplyAlignmentAndPadding(m.ItemImagePadding, m.ItemImageAlignment);

					// Without a pressed image a plain URL is used. Otherwise a state list switches
					// to the pressed image while the cell is selected.
					if (string.IsNullOrEmpty(m.itemImagePressedId))
					{
						itemImage.ImageUrl = m.itemImageId;
					}
					else
					{

						states = new DWStateListDrawable();
						// Scaled alignments cap the image width at the cell width minus its left
						// and right padding.
						if (calcMaxSize)
						{
							if (m.ItemImageAlignment == DWAlignment.ScaleAspectFill ||
								m.ItemImageAlignment == DWAlignment.ScaleAspectFit)
							{
								states.MaxSize = new Size(size - m.ItemImagePadding.Left - m.ItemImagePadding.Right, 1);
							}
						}

						
						states.AddState(itemImage, global::Android.Resource.Attribute.StateSelected, m.itemImagePressedId);
						states.AddState(itemImage, 0, m.itemImageId);

						itemImage.SetImage(states);
					}
				}
			}

			// When IconOnderop is set the item image is drawn above the icon; otherwise the icon
			// is drawn above the item image.
			if (m.IconOnderop)
				itemImage.NotDestroyed(i => i.BringToFront());
			else
				icon.NotDestroyed(i => i.BringToFront());


			// The text block is brought in front of both images, and it is removed from layout
			// when TextAlignment is Hide.
			if (!textBlock.IsDestroyed())
			{
				textBlock.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
					ViewGroup.LayoutParams.WrapContent).ApplyAlignmentAndPadding(m.TextPadding, m.TextAlignment, GravityFlags.CenterVertical | GravityFlags.Left);

				textBlock.BringToFront();

				if (m.TextAlignment == DWAlignment.Hide)
					textBlock.Visibility = ViewStates.Gone;
			}
				
			// Both text lines share the text block's gravity, which defaults to vertically centred
			// and left aligned.
			var textGravity = Util.AlignmentToGravityFlags(m.TextAlignment, GravityFlags.CenterVertical | GravityFlags.Left);

			text1.NotDestroyed(t => t.Gravity = textGravity);
			text2.NotDestroyed(t => t.Gravity = textGravity);

			buttonView = view.FindView<Button>(Resource.Id.kpiButton);
			if (!buttonView.IsDestroyed())
			{
				buttonView.Touch += OnTouchButton;
			}
			// Image menus set the icon from a plain URL in BindMenuIem, so only other menus need
			// this state list.
			if (!m.IsImageMenu)
			{
				iconStates = new DWStateListDrawable();
				if (calcMaxSize)
				{
					if (m.IconAlignment == DWAlignment.ScaleAspectFill || m.IconAlignment == DWAlignment.ScaleAspectFit)
					{
						iconStates.MaxSize = new Size(size - m.IconPadding.Left - m.IconPadding.Right, 1);
					}
				}
			}
		}

		/// <summary>
		/// Must follow BindMenuIem, which added the Click handlers removed here. Afterwards neither
		/// the cell nor its button starts an activity, and selection is left to the owner, as
		/// MenuItems.SelectItemByIndex does.
		/// </summary>
		public void MakeTabItem()
		{
			buttonView.Touch -= OnTouchButton;
			buttonView.Click -= itemClick;
			view.Click -= itemClick;

			buttonView.RemoveFromParent();

			text2.RemoveFromParent();
		}

		public void Select()
		{
			// Any exception while setting the selected states is logged and swallowed.
			try
			{
				itemImage.Selected = true;
				text1.Selected = true;
				icon.Selected = true;

				// Only image menus give the button a selected background; BindMenuIem sets it.
				if (menuLayout.IsImageMenu)
					buttonView.Selected = true;
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
		}

		public void Deselect()
		{
			itemImage.Selected = false;
			text1.Selected = false;
			icon.Selected = false;

			if (menuLayout.IsImageMenu)
				buttonView.Selected = false;
		}

		void OnTouchButton(object sender, global::Android.Views.View.TouchEventArgs e)
		{
			var view = (global::Android.Views.View)sender;
			var action = e.Event.Action;

			// Tracks one gesture. Down records the bounds and selects; Move selects or deselects
			// as the finger enters or leaves. Up deselects and fires the click only if the finger
			// ended inside, and Cancel only deselects.
			switch (action)
			{
				case MotionEventActions.Down:
					// The rect is in parent coordinates; Move adds the view's Left and Top to
					// GetX and GetY before the test.
					rectOfClickView = new Rect(view.Left, view.Top, view.Right, view.Bottom);
					isFingerOutsideView = false;
					Select();
					break;
				case MotionEventActions.Up:
					Deselect();
					if (!isFingerOutsideView)
					{
						itemClick(this, EventArgs.Empty);
					}
					break;
				case MotionEventActions.Cancel:
					Deselect();
					break;
				case MotionEventActions.Move:
					// For example, a button at Left 100 touched at local X 20 gives 120, which is
					// tested against the stored Left..Right range.
					var eventX = view.Left + (int)e.Event.GetX();
					var eventY = view.Top + (int)e.Event.GetY();
					if (rectOfClickView.Contains(eventX, eventY))
					{
						Select();
						isFingerOutsideView = false;
						break;
					}
					else
					{
						Deselect();
						isFingerOutsideView = true;
					}
					break;
			}
		}

		/// <summary>
		/// Both tags carry the item id as text. Clicks on either the cell or the button start the
		/// item's activity.
		/// </summary>
		public void BindMenuIem(ApplicationItem item, Color iconSelectedColor)
		{
			this.item = item;
			buttonView.Tag = item.Id.ToString();
			buttonView.Click += itemClick;

			view.Tag = item.Id.ToString();
			view.Click += itemClick;

			if (icon.Visibility != ViewStates.Gone)
			{
				if (!menuLayout.IsImageMenu)
				{
					// When the image cache can tint the image, the selected tint is the icon
					// colour under the selected colour; otherwise it is the selected colour alone.
					var defaultSelectedColor = Runtime.ApplicationInstance.AppImageCache.CanColorImage(item.Image) ? ColorWithOverlayColor(Style.IconColor, iconSelectedColor) : iconSelectedColor;

					iconStates.AddState(icon, global::Android.Resource.Attribute.StateSelected, item.Image, default(Color), defaultSelectedColor, CacheMode.Persistent);
					iconStates.AddState(icon, 0, item.Image, Style.IconColor, default(Color), CacheMode.Persistent);
					icon.SetImage(iconStates);
				}
				else
				{
					// Image menus show the selected colour as the button background instead of
					// tinting the icon.
					var states = new StateListDrawable();
					states.AddState(new int[] { global::Android.Resource.Attribute.StateSelected }, new ColorDrawable(iconSelectedColor));
					buttonView.SetBackgroundDrawable(states);
					icon.ImageUrl = item.Image;
				}
			}

			text1.SetNormalText(item.Caption);
			text2.SetNormalText(item.Hint??string.Empty);
			// The subtitle is removed from layout when the hint is null or empty.
			text2.Visibility = !string.IsNullOrEmpty(item.Hint) ? ViewStates.Visible : ViewStates.Gone;
		}

		void itemClick(object sender, System.EventArgs e)
		{
			if (item != null)
			{
				// Resolves the weak context at click time. The item stays null until BindMenuIem
				// runs, so earlier clicks do nothing.
				context.TypedTarget.StartActivity(UIManager.CreateIntent(context.TypedTarget, item));
			}
		}

		#region IDisposable implementation

		DWStateListDrawable states;
		DWStateListDrawable iconStates;
		/// <summary>
		/// Drawables are released from their views before those views are destroyed. Handlers are
		/// unhooked so the views no longer call back into this object, and the fields are nulled so
		/// the views and item can be collected.
		/// </summary>
		public void Dispose()
		{
			if(!states.IsDisposed())
			{
				states.Release(itemImage);
				states = null;
			}

			if (!iconStates.IsDisposed())
			{
				iconStates.Release(icon);
				iconStates = null;
			}

			view.NotDisposed(v => v.Click -= itemClick);
			buttonView.NotDisposed(b =>
			{
				b.Touch -= OnTouchButton;
				b.Click -= itemClick;
				b.Destroy();
			});

			if (context != null)
				context.Target = null;

			view.Destroy();
			text1.Destroy();
			text2.Destroy();
			buttonView.Destroy();
			itemImage.Destroy();
			textBlock.Destroy();
			icon.Destroy();

			view = null;
			text1 = null;
			text2 = null;
			buttonView = null;
			itemImage = null;
			textBlock = null;
			icon = null;
			item = null;
			context = null;
		}

		#endregion
	}
}
