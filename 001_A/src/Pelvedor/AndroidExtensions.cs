using System;
using System.Globalization;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Log = System.Log;

namespace Pelvedor
{
	/// <summary>
	/// Helpers for views, drawables and Java objects that may already be torn down. A view counts as
	/// destroyed once its handle is gone or MemoryUtils has torn it down; the Not... helpers run their
	/// action only on a live object, so callers can use them on views of a screen that has closed.
	/// Sizes given as plain numbers are iPhone points (Ios) or density-independent pixels (Dip).
	/// </summary>
	internal static partial class AndroidExtensions
	{
		#region Alive, disposed, destroyed

		internal static bool IsDisposed(this Java.Lang.Object self)
		{
			return MemoryUtils.IsDisposed(self);
		}

		internal static bool IsNull(this Java.Lang.Object self)
		{
			return MemoryUtils.IsDisposed(self);
		}

		internal static bool IsNullOrDisposed(this Java.Lang.Object self)
		{
			return MemoryUtils.IsDisposed(self);
		}

		/// <summary>
		/// Gone: disposed, a view torn down (by MemoryUtils or A.AndroidExtensions.Dispose), or an
		/// activity that is finishing or destroyed.
		/// </summary>
		internal static bool IsDestroyed(this Java.Lang.Object self)
		{
			if (MemoryUtils.IsDisposed(self))
				return true;
			var view = self as View;
			if (view != null)
				return MemoryUtils.IsDestroyed(view) || A.AndroidExtensions.IsDisposed(view);
			var activity = self as global::Android.App.Activity;
			if (activity != null)
				return activity.IsFinishing || activity.IsDestroyed;
			return false;
		}

		internal static bool IsNullOrDestroyed(this Java.Lang.Object self)
		{
			return IsDestroyed(self);
		}

		/// <summary>
		/// Runs the action on the object unless it is null or destroyed.
		/// </summary>
		internal static void NotDestroyed<T>(this T self, Action<T> action) where T : Java.Lang.Object
		{
			if (!IsDestroyed(self) && action != null)
				action(self);
		}

		/// <summary>
		/// The function's result for a live object, else fallback.
		/// </summary>
		internal static TResult NotDestroyed<T, TResult>(this T self, Func<T, TResult> func, TResult fallback = default(TResult)) where T : Java.Lang.Object
		{
			if (IsDestroyed(self) || func == null)
				return fallback;
			return func(self);
		}

		internal static void NotDisposed<TObject>(this TObject self, Action<TObject> action) where TObject : Java.Lang.Object
		{
			if (!MemoryUtils.IsDisposed(self) && action != null)
				action(self);
		}

		internal static TResult NotDisposed<TObject, TResult>(this TObject self, Func<TObject, TResult> func, TResult fallback = default(TResult)) where TObject : Java.Lang.Object
		{
			if (MemoryUtils.IsDisposed(self) || func == null)
				return fallback;
			return func(self);
		}

		/// <summary>
		/// Tears the view down (background, children, parent link) through MemoryUtils.
		/// </summary>
		internal static void Destroy(this View self)
		{
			MemoryUtils.DestroyView(self);
		}

		internal static void Destroy(this Bitmap self)
		{
			MemoryUtils.DestroyBitmap(self);
		}

		/// <summary>
		/// A changeable copy of the bitmap in its own pixel format.
		/// </summary>
		internal static Bitmap Copy(this Bitmap self)
		{
			return self.Copy(self.GetConfig(), true);
		}

		internal static bool Destroy(this Drawable self)
		{
			return MemoryUtils.DestroyDrawable(self);
		}

		internal static bool Destroy(this Drawable self, bool recycle)
		{
			return MemoryUtils.DestroyDrawable(self, true, recycle);
		}

		internal static void Release(this View self)
		{
			MemoryUtils.DestroyView(self);
		}

		internal static void ReleaseView(this View self)
		{
			MemoryUtils.DestroyView(self);
		}

		internal static void Cleanup(this View self)
		{
			MemoryUtils.DestroyView(self);
		}

		/// <summary>
		/// Gives up the view's claim on a drawable taken from the drawable cache; the drawable is freed
		/// once no view uses it.
		/// </summary>
		internal static void Release(this Drawable self, View view)
		{
			if (!MemoryUtils.IsDisposed(self))
				DrawableCache.ReleaseDrawable(self, view);
		}

		/// <summary>
		/// Destroys a view (or disposes another Java object) and swallows what a half torn-down peer
		/// throws.
		/// </summary>
		internal static void SafeDispose(this Java.Lang.Object self)
		{
			if (MemoryUtils.IsDisposed(self))
				return;
			try
			{
				var view = self as View;
				if (view != null)
					MemoryUtils.DestroyView(view);
				self.Dispose();
			}
			catch (Exception e)
			{
				Log.Debug("SafeDispose: {0}", e.Message);
			}
		}

		internal static void JavaToDisposeUI(this View self)
		{
			SafeDispose(self);
		}

		internal static void DisposeSafely(this Java.Lang.Object self)
		{
			SafeDispose(self);
		}

		#endregion

		#region Sizes

		/// <summary>
		/// iPhone points to pixels of this device (the layouts are written for a 320 point wide
		/// screen).
		/// </summary>
		internal static int Ios(this int value)
		{
			return Theme.ConvertDimension(value);
		}

		internal static int IphoneTrueSize(this int value)
		{
			return Ios(value);
		}

		/// <summary>
		/// Density-independent pixels to pixels, rounded to the nearest pixel.
		/// </summary>
		internal static int Dip(this int value, Context context = null)
		{
			var metrics = (context ?? global::Android.App.Application.Context).Resources.DisplayMetrics;
			return (int)Math.Round(TypedValue.ApplyDimension(ComplexUnitType.Dip, value, metrics));
		}

		internal static int DpToPx(this int value)
		{
			return Dip(value);
		}

		internal static int DpToPixels(this int value)
		{
			return Dip(value);
		}

		internal static int ToPixels(this int value)
		{
			return Dip(value);
		}

		#endregion

		#region View tree

		internal static ViewGroup GetParent(this View self)
		{
			return MemoryUtils.IsDestroyed(self) ? null : self.Parent as ViewGroup;
		}

		/// <summary>
		/// Takes the view out of its parent, if it has one, and returns it, so it can be added
		/// elsewhere.
		/// </summary>
		internal static TView RemoveFromParent<TView>(this TView self) where TView : View
		{
			var parent = GetParent(self);
			if (parent != null)
				parent.RemoveView(self);
			return self;
		}

		/// <summary>
		/// Moves the view into the parent at the index (an index past the end, e.g. int.MaxValue, or a
		/// negative one appends).
		/// </summary>
		internal static TView AddTo<TView>(this TView self, ViewGroup parent, int index = -1) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self) || MemoryUtils.IsDestroyed(parent))
				return self;
			if (self.Parent != parent)
				RemoveFromParent(self);
			else
				return self;
			if (index < 0 || index > parent.ChildCount)
				parent.AddView(self);
			else
				parent.AddView(self, index);
			return self;
		}

		internal static void ForEachChild(this ViewGroup self, Action<View> action)
		{
			if (MemoryUtils.IsDestroyed(self) || action == null)
				return;
			for (int i = 0; i < self.ChildCount; i++)
				action(self.GetChildAt(i));
		}

		/// <summary>
		/// Only the children of the given type.
		/// </summary>
		internal static void ForEachChild<TView>(this ViewGroup self, Action<TView> action) where TView : View
		{
			ForEachChild(self, child =>
			{
				var typed = child as TView;
				if (typed != null)
					action(typed);
			});
		}

		internal static void ForEachChildRecursive(this ViewGroup self, Action<View> action)
		{
			ForEachChild(self, child =>
			{
				action(child);
				var group = child as ViewGroup;
				if (group != null)
					ForEachChildRecursive(group, action);
			});
		}

		/// <summary>
		/// Only the descendants of the given type, at any depth.
		/// </summary>
		internal static void ForEachChildRecursive<TView>(this ViewGroup self, Action<TView> action) where TView : View
		{
			ForEachChildRecursive(self, child =>
			{
				var typed = child as TView;
				if (typed != null)
					action(typed);
			});
		}

		/// <summary>
		/// The view itself when it is a TView, else the first TView among its descendants, depth first;
		/// null when there is none.
		/// </summary>
		internal static TView FindViewOfType<TView>(this View self) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return null;
			var found = self as TView;
			var group = self as ViewGroup;
			for (int i = 0; found == null && group != null && i < group.ChildCount; i++)
				found = FindViewOfType<TView>(group.GetChildAt(i));
			return found;
		}

		/// <summary>
		/// Fills the owner's fields and properties marked [BindView(id)] (properties also [AMLayoutID(id)]) with the views of those ids
		/// under the view (the owner's own View when none is given); a view that is missing or of
		/// another type leaves the member as it was.
		/// </summary>
		internal static void BindLayoutAttributes(this View view, object owner)
		{
			if (owner == null || MemoryUtils.IsDestroyed(view))
				return;
			const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
			for (var type = owner.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(flags))
				{
					var bind = (BindViewAttribute)Attribute.GetCustomAttribute(field, typeof(BindViewAttribute));
					var found = bind == null ? null : view.FindViewById(bind.ViewId);
					if (found != null && field.FieldType.IsInstanceOfType(found))
						field.SetValue(owner, found);
				}
				foreach (var property in type.GetProperties(flags))
				{
					var bind = (BindViewAttribute)Attribute.GetCustomAttribute(property, typeof(BindViewAttribute));
					var layoutId = (Pelvedor.UI.AMLayoutIDAttribute)Attribute.GetCustomAttribute(property, typeof(Pelvedor.UI.AMLayoutIDAttribute));
					var viewId = bind != null ? bind.ViewId : layoutId != null ? layoutId.ResourceID : 0;
					var found = viewId == 0 || !property.CanWrite ? null : view.FindViewById(viewId);
					if (found != null && property.PropertyType.IsInstanceOfType(found))
						property.SetValue(owner, found);
				}
			}
		}

		internal static void BindLayoutAttributes(object owner, View view)
		{
			if (view == null && owner != null)
			{
				// The most derived View property (a screen's own View hides the fragment's).
				for (var type = owner.GetType(); view == null && type != null; type = type.BaseType)
				{
					var property = type.GetProperty("View", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
					if (property != null && typeof(View).IsAssignableFrom(property.PropertyType) && property.GetIndexParameters().Length == 0)
						view = property.GetValue(owner) as View;
				}
			}
			if (view != null)
				BindLayoutAttributes(view, owner);
		}

		internal static bool ContainsChild(this ViewGroup self, View child, bool recursive)
		{
			if (MemoryUtils.IsDestroyed(self) || child == null)
				return false;
			for (int i = 0; i < self.ChildCount; i++)
			{
				var current = self.GetChildAt(i);
				if (current == child)
					return true;
				if (recursive && current is ViewGroup && ContainsChild((ViewGroup)current, child, true))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gives the view an id of its own (View.GenerateViewId) unless it already has one.
		/// </summary>
		internal static TView GenerateId<TView>(this TView self) where TView : View
		{
			if (!MemoryUtils.IsDestroyed(self) && self.Id == View.NoId)
				self.Id = View.GenerateViewId();
			return self;
		}

		/// <summary>
		/// As GenerateId; with overwrite a view that already has an id gets a new one too.
		/// </summary>
		internal static TView GenerateId<TView>(this TView self, bool overwrite) where TView : View
		{
			if (overwrite && !MemoryUtils.IsDestroyed(self))
				self.Id = View.NoId;
			return self.GenerateId();
		}

		#endregion

		#region Layout

		static ViewGroup.LayoutParams LayoutParamsOf(View view)
		{
			return view.LayoutParameters ?? new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
		}

		internal static TView MatchParent<TView>(this TView self, bool width = true, bool height = true) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return self;
			var lp = LayoutParamsOf(self);
			if (width)
				lp.Width = ViewGroup.LayoutParams.MatchParent;
			if (height)
				lp.Height = ViewGroup.LayoutParams.MatchParent;
			self.LayoutParameters = lp;
			return self;
		}

		internal static TView MatchParentWidth<TView>(this TView self) where TView : View
		{
			return MatchParent(self, true, false);
		}

		internal static TView MatchParentHeight<TView>(this TView self) where TView : View
		{
			return MatchParent(self, false, true);
		}

		internal static TView WrapContentWidth<TView>(this TView self) where TView : View
		{
			return SetWrapped(self, true, false);
		}

		internal static TView SetWrapped<TView>(this TView self, bool width = true, bool height = true) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return self;
			var lp = LayoutParamsOf(self);
			if (width)
				lp.Width = ViewGroup.LayoutParams.WrapContent;
			if (height)
				lp.Height = ViewGroup.LayoutParams.WrapContent;
			self.LayoutParameters = lp;
			return self;
		}

		internal static TView SetHeight<TView>(this TView self, int height) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return self;
			var lp = LayoutParamsOf(self);
			lp.Height = height;
			self.LayoutParameters = lp;
			return self;
		}

		internal static TView SetWidth<TView>(this TView self, int width) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return self;
			var lp = LayoutParamsOf(self);
			lp.Width = width;
			self.LayoutParameters = lp;
			return self;
		}

		/// <summary>
		/// The weight of a view in a LinearLayout; other layout parameters are turned into
		/// LinearLayout ones, keeping width, height and margins.
		/// </summary>
		internal static TView SetWeight<TView>(this TView self, float weight) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return self;
			var lp = self.LayoutParameters as LinearLayout.LayoutParams;
			if (lp == null)
			{
				var old = LayoutParamsOf(self);
				lp = new LinearLayout.LayoutParams(old.Width, old.Height);
				var margins = old as ViewGroup.MarginLayoutParams;
				if (margins != null)
					lp.SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
			}
			lp.Weight = weight;
			self.LayoutParameters = lp;
			return self;
		}

		static ViewGroup.MarginLayoutParams MarginsOf(View view)
		{
			var lp = view.LayoutParameters;
			var margins = lp as ViewGroup.MarginLayoutParams;
			if (margins == null)
			{
				margins = lp == null
					? new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
					: new ViewGroup.MarginLayoutParams(lp.Width, lp.Height);
			}
			return margins;
		}

		internal static TView SetMargins<TView>(this TView self, int left, int top, int right, int bottom) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return self;
			var lp = MarginsOf(self);
			lp.SetMargins(left, top, right, bottom);
			self.LayoutParameters = lp;
			return self;
		}

		internal static TView SetMargin<TView>(this TView self, int margin) where TView : View
		{
			return SetMargins(self, margin, margin, margin, margin);
		}

		internal static TView SetMarginTop<TView>(this TView self, int margin) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return self;
			var lp = MarginsOf(self);
			lp.TopMargin = margin;
			self.LayoutParameters = lp;
			return self;
		}

		internal static TView SetMarginBottom<TView>(this TView self, int margin) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return self;
			var lp = MarginsOf(self);
			lp.BottomMargin = margin;
			self.LayoutParameters = lp;
			return self;
		}

		/// <summary>
		/// The height the view takes at the given width (a width below 0, such as WrapContent, leaves
		/// the width free), with no bound on the height.
		/// </summary>
		internal static int MeasureHeight(this View self, int width)
		{
			if (MemoryUtils.IsDestroyed(self))
				return 0;
			var widthSpec = width >= 0 ? View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly) : View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
			self.Measure(widthSpec, View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
			return self.MeasuredHeight;
		}

		/// <summary>The top margin of the view's layout parameters; 0 when they have no margins.</summary>
		internal static int GetMarginTop(this View self)
		{
			var lp = self.LayoutParameters as ViewGroup.MarginLayoutParams;
			return lp == null ? 0 : lp.TopMargin;
		}

		internal static TView SetMarginLeft<TView>(this TView self, int margin) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return self;
			var lp = MarginsOf(self);
			lp.LeftMargin = margin;
			self.LayoutParameters = lp;
			return self;
		}

		internal static TView SetMarginRight<TView>(this TView self, int margin) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return self;
			var lp = MarginsOf(self);
			lp.RightMargin = margin;
			self.LayoutParameters = lp;
			return self;
		}

		internal static TView SetPadding<TView>(this TView self, int padding) where TView : View
		{
			self.NotDestroyed(v => v.SetPadding(padding, padding, padding, padding));
			return self;
		}

		internal static TView SetPaddingInDp<TView>(this TView self, int padding) where TView : View
		{
			return SetPadding(self, Dip(padding, self.IsDestroyed() ? null : self.Context));
		}

		internal static TView WithPadding<TView>(this TView self, int left, int top, int right, int bottom) where TView : View
		{
			self.NotDestroyed(v => v.SetPadding(left, top, right, bottom));
			return self;
		}

		internal static TView BottomPadding<TView>(this TView self, int bottom) where TView : View
		{
			self.NotDestroyed(v => v.SetPadding(v.PaddingLeft, v.PaddingTop, v.PaddingRight, bottom));
			return self;
		}

		internal static TView SetSize<TView>(this TView self, int width, int height) where TView : View
		{
			if (MemoryUtils.IsDestroyed(self))
				return self;
			var lp = LayoutParamsOf(self);
			lp.Width = width;
			lp.Height = height;
			self.LayoutParameters = lp;
			return self;
		}

		#endregion

		#region Visibility and state

		/// <summary>
		/// Shows or hides the view; a hidden view is Gone when collapse is set, else Invisible.
		/// </summary>
		internal static TView SetVisible<TView>(this TView self, bool visible, bool collapse = true) where TView : View
		{
			self.NotDestroyed(v => v.Visibility = visible ? ViewStates.Visible : (collapse ? ViewStates.Gone : ViewStates.Invisible));
			return self;
		}

		internal static TView SetVisibility<TView>(this TView self, bool visible, bool collapse = true) where TView : View
		{
			return SetVisible(self, visible, collapse);
		}

		internal static TView HideWhenStringIsNullOrEmpty<TView>(this TView self, string value) where TView : View
		{
			return SetVisible(self, !string.IsNullOrEmpty(value), true);
		}

		/// <summary>
		/// True when nothing of the view can be seen: it is destroyed or not shown.
		/// </summary>
		internal static bool IsUIInvisible(this View self)
		{
			return MemoryUtils.IsDestroyed(self) || self.Visibility != ViewStates.Visible || !self.IsShown;
		}

		/// <summary>
		/// Enables or disables the view; a disabled view is drawn half transparent.
		/// </summary>
		internal static TView SetEnabledState<TView>(this TView self, bool enabled, bool animate) where TView : View
		{
			self.NotDestroyed(v =>
			{
				v.Enabled = enabled;
				var alpha = enabled ? 1f : 0.5f;
				if (animate && v.Alpha != alpha)
					v.StartAnimation(new global::Android.Views.Animations.AlphaAnimation(v.Alpha, alpha) { Duration = 200 });
				v.Alpha = alpha;
			});
			return self;
		}

		internal static TView SetFocusable<TView>(this TView self, bool focusable) where TView : View
		{
			self.NotDestroyed(v =>
			{
				v.Focusable = focusable;
				v.FocusableInTouchMode = focusable;
			});
			return self;
		}

		/// <summary>
		/// Whether the view takes touches at all: clicks, long clicks and focus.
		/// </summary>
		internal static TView SetInteractive<TView>(this TView self, bool interactive) where TView : View
		{
			self.NotDestroyed(v =>
			{
				v.Clickable = interactive;
				v.LongClickable = interactive;
				v.Focusable = interactive;
				v.FocusableInTouchMode = interactive;
			});
			return self;
		}

		/// <summary>
		/// Shows the view and fades it in from transparent; onEnd runs when the fade ends or is
		/// cancelled.
		/// </summary>
		internal static Com.NineOldAndroids.Animations.ObjectAnimator FadeIn(this View self, long duration = 300, Action onEnd = null)
		{
			if (MemoryUtils.IsDestroyed(self))
				return null;
			self.Visibility = ViewStates.Visible;
			return Fade(self, 0f, 1f, duration, onEnd);
		}

		/// <summary>
		/// Fades the view out to transparent; it keeps its place (hide or remove it in onEnd).
		/// </summary>
		internal static Com.NineOldAndroids.Animations.ObjectAnimator FadeOut(this View self, long duration = 300, Action onEnd = null)
		{
			if (MemoryUtils.IsDestroyed(self))
				return null;
			return Fade(self, self.Alpha, 0f, duration, onEnd);
		}

		static Com.NineOldAndroids.Animations.ObjectAnimator Fade(View view, float from, float to, long duration, Action onEnd)
		{
			var animator = Com.NineOldAndroids.Animations.ObjectAnimator.OfFloat(view, "alpha", from, to);
			animator.SetDuration(duration);
			if (onEnd != null)
				animator.AddListener(new AnimatorListener(onEnd));
			animator.Start();
			return animator;
		}

		/// <summary>
		/// Takes the background away and frees it (unless it is a cached or shared one; see
		/// MemoryUtils.DestroyDrawable); recycle also frees its bitmap.
		/// </summary>
		internal static TView DestroyBackground<TView>(this TView self, bool recycle = true) where TView : View
		{
			self.NotDestroyed(v =>
			{
				var background = v.Background;
				v.SetBackgroundDrawable(null);
				if (!MemoryUtils.IsDisposed(background))
				{
					DrawableCache.ReleaseDrawable(background, v);
					MemoryUtils.DestroyDrawable(background, true, recycle);
				}
			});
			return self;
		}

		internal static float Get_TranslationY(this View self)
		{
			return MemoryUtils.IsDestroyed(self) ? 0f : self.TranslationY;
		}

		internal static void Set_TranslationY(this View self, float value)
		{
			self.NotDestroyed(v => v.TranslationY = value);
		}

		internal static float Get_Alpha(this View self)
		{
			return MemoryUtils.IsDestroyed(self) ? 0f : self.Alpha;
		}

		internal static void Set_Alpha(this View self, float value)
		{
			self.NotDestroyed(v => v.Alpha = value);
		}

		#endregion

		#region Text

		/// <summary>
		/// Plain text into the view. Empty text hides the view (Gone) when visibleIfTextEmpty is false,
		/// as callers that want it hidden ask; any other text shows it again.
		/// </summary>
		internal static TView SetNormalText<TView>(this TView self, string text, bool visibleIfTextEmpty = true) where TView : TextView
		{
			self.NotDestroyed(v =>
			{
				v.Text = text ?? string.Empty;
				v.Visibility = string.IsNullOrEmpty(text) && !visibleIfTextEmpty ? ViewStates.Gone : ViewStates.Visible;
			});
			return self;
		}

		// The names other versions of the screens use for SetNormalText.
		internal static TView SetTextOrHide<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView
		{
			return SetNormalText(self, text, visibleIfTextEmpty);
		}

		internal static TView SetTextValue<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView
		{
			return SetNormalText(self, text, visibleIfTextEmpty);
		}

		internal static TView SetTextSafe<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView
		{
			return SetNormalText(self, text, visibleIfTextEmpty);
		}

		internal static TView WithText<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView
		{
			return SetNormalText(self, text, visibleIfTextEmpty);
		}

		internal static TView SetTextAndHideWhenEmpty<TView>(this TView self, string text) where TView : TextView
		{
			return SetNormalText(self, text, false);
		}

		/// <summary>
		/// Like SetNormalText, but the text is HTML (bold, links, line breaks...).
		/// </summary>
		internal static TView SetHtmlOrHide<TView>(this TView self, string html, bool visibleIfTextEmpty = false) where TView : TextView
		{
			self.NotDestroyed(v =>
			{
				v.TextFormatted = Html.FromHtml(html ?? string.Empty);
				v.Visibility = string.IsNullOrEmpty(html) && !visibleIfTextEmpty ? ViewStates.Gone : ViewStates.Visible;
			});
			return self;
		}

		internal static TView SetFormattedText<TView>(this TView self, string html, bool visibleIfTextEmpty = false) where TView : TextView
		{
			return SetHtmlOrHide(self, html, visibleIfTextEmpty);
		}

		// Another version's name: with showWhenStringNotNullOrEmpty, empty text hides the view; without, it stays shown.
		internal static TView SetHtmlText<TView>(this TView self, string html, bool showWhenStringNotNullOrEmpty = false) where TView : TextView
		{
			return SetHtmlOrHide(self, html, !showWhenStringNotNullOrEmpty);
		}

		/// <summary>
		/// The style's font for the key ("Default" when none is given) in the given weight; where the
		/// theme names no font the system font is kept, in that weight.
		/// </summary>
		internal static TView SetFont<TView>(this TView self, Style style, TypefaceStyle typefaceStyle = TypefaceStyle.Normal, string font = null) where TView : TextView
		{
			self.NotDestroyed(v =>
			{
				var typeface = (style ?? new Style(null)).GetFont(string.IsNullOrEmpty(font) ? "Default" : font);
				v.SetTypeface(typeface ?? v.Typeface, typefaceStyle);
			});
			return self;
		}

		internal static TView SetFont<TView>(this TView self, Style style, string font) where TView : TextView
		{
			return SetFont(self, style, TypefaceStyle.Normal, font);
		}

		/// <summary>
		/// Sets the text only when it differs from what is shown, so an unchanged text does not lay the
		/// view out again; empty text hides the view when hideIfEmpty.
		/// </summary>
		internal static TView SetTextIfChanged<TView>(this TView self, string text, bool hideIfEmpty = false) where TView : TextView
		{
			self.NotDestroyed(v =>
			{
				if (v.Text != (text ?? string.Empty))
					v.Text = text ?? string.Empty;
				v.Visibility = string.IsNullOrEmpty(text) && hideIfEmpty ? ViewStates.Gone : ViewStates.Visible;
			});
			return self;
		}

		// The names other versions of the screens use for SetFont, with the font key last.
		internal static TView ApplyFont<TView>(this TView self, Style style, string font) where TView : TextView
		{
			return SetFont(self, style, TypefaceStyle.Normal, font);
		}

		internal static TView ApplyFont<TView>(this TView self, Style style, TypefaceStyle typefaceStyle, string font) where TView : TextView
		{
			return SetFont(self, style, typefaceStyle, font);
		}

		internal static TView StylizeText<TView>(this TView self, Style style, string font) where TView : TextView
		{
			return SetFont(self, style, TypefaceStyle.Normal, font);
		}

		internal static TView ApplyTypefaceFilter<TView>(this TView self, Style style, string font) where TView : TextView
		{
			return SetFont(self, style, TypefaceStyle.Normal, font);
		}

		internal static TView SetPelvedorFontFamilyFor<TView>(this TView self, Style style, string font) where TView : TextView
		{
			return SetFont(self, style, TypefaceStyle.Normal, font);
		}

		internal static TView SetTextAppereance<TView>(this TView self, Style style, string font) where TView : TextView
		{
			return SetFont(self, style, TypefaceStyle.Normal, font);
		}

		internal static TView SetTextAppereance<TView>(this TView self, Style style, TypefaceStyle typefaceStyle, string font) where TView : TextView
		{
			return SetFont(self, style, typefaceStyle, font);
		}

		/// <summary>
		/// Like SetFont: the style's font in the weight. The text colour is left to the caller.
		/// </summary>
		internal static TView ApplyStyle<TView>(this TView self, Style style, TypefaceStyle typefaceStyle = TypefaceStyle.Normal) where TView : TextView
		{
			return SetFont(self, style, typefaceStyle, null);
		}

		internal static TView ApplyStyle<TView>(this TView self, Style style, string font) where TView : TextView
		{
			return SetFont(self, style, TypefaceStyle.Normal, font);
		}

		/// <summary>
		/// The style's font for a text role of the theme (e.g. "LargeBody").
		/// </summary>
		internal static TView ApplyTheme<TView>(this TView self, Style style, string role) where TView : TextView
		{
			return SetFont(self, style, TypefaceStyle.Normal, role);
		}

		#endregion

		#region Colours and backgrounds

		/// <summary>
		/// The colour for HTML and CSS: "#RRGGBB", or "rgba(r,g,b,a)" when it is not opaque and alpha is
		/// wanted.
		/// </summary>
		internal static string ToHtmlString(this Color color, bool withAlpha = true)
		{
			if (withAlpha && color.A != 255)
				return string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3:0.###})", color.R, color.G, color.B, color.A / 255f);
			return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
		}

		internal static Color ToColor(this string value)
		{
			return ColorUtil.FromHex(value);
		}

		internal static Color ToColor(this int argb)
		{
			return new Color(argb);
		}

		/// <summary>
		/// Perceived brightness from 0 (black) to 255 (white).
		/// </summary>
		internal static double Luminance(this Color color)
		{
			return 0.299 * color.R + 0.587 * color.G + 0.114 * color.B;
		}

		/// <summary>
		/// How far apart two colours are: the distance between their red, green and blue values (black to
		/// white is about 441). Alpha is not counted.
		/// </summary>
		internal static double Distance(this Color color, Color other)
		{
			int r = color.R - other.R, g = color.G - other.G, b = color.B - other.B;
			return System.Math.Sqrt(r * r + g * g + b * b);
		}

		/// <summary>
		/// Runs the action on the object (e.g. to set up layout params where they are made) and
		/// returns the object.
		/// </summary>
		internal static T With<T>(this T self, Action<T> action) where T : Java.Lang.Object
		{
			if (self != null && action != null)
				action(self);
			return self;
		}

		/// <summary>
		/// A text colour list from (state, colour) pairs; a pair with state 0 matches any state, so it
		/// belongs last.
		/// </summary>
		internal static ColorStateList ColorSelector(params System.Collections.Generic.KeyValuePair<int, int>[] stateColors)
		{
			var states = new int[stateColors.Length][];
			var colors = new int[stateColors.Length];
			for (int i = 0; i < stateColors.Length; i++)
			{
				states[i] = stateColors[i].Key == 0 ? new int[0] : new[] { stateColors[i].Key };
				colors[i] = stateColors[i].Value;
			}
			return new ColorStateList(states, colors);
		}

		/// <summary>
		/// The image at the address (loaded through the drawable cache) as the view's background, after
		/// the transform when one is given; nothing for an empty address.
		/// </summary>
		internal static TView SetBackgroundDrawable<TView>(this TView self, string imageUrl, Func<Drawable, Drawable> transform = null, CacheMode cacheMode = CacheMode.Lru) where TView : View
		{
			if (string.IsNullOrEmpty(imageUrl))
				return self;
			DrawableCache.LoadDrawable(self, imageUrl, d => self.NotDestroyed(v => v.Background = transform == null ? d : transform(d)), null, cacheMode);
			return self;
		}

		/// <summary>
		/// A drawable filled with the colour.
		/// </summary>
		internal static GradientDrawable ToGradientDrawable(this Color color)
		{
			var drawable = new GradientDrawable();
			drawable.SetColor(color.ToArgb());
			return drawable;
		}

		/// <summary>
		/// A filled shape with round corners behind the view; the radius is in dp.
		/// </summary>
		internal static TView SetRoundedBackground<TView>(this TView self, Color color, float radius) where TView : View
		{
			self.NotDestroyed(v =>
			{
				var background = new GradientDrawable();
				background.SetColor(color.ToArgb());
				background.SetCornerRadius(TypedValue.ApplyDimension(ComplexUnitType.Dip, radius, v.Resources.DisplayMetrics));
				v.SetBackgroundDrawable(background);
			});
			return self;
		}

		/// <summary>
		/// A border of the colour and width around the view, over the colour of its current plain
		/// background (if it has one).
		/// </summary>
		/// <summary>
		/// The border as above, with corners of the radius (in pixels).
		/// </summary>
		internal static TView SetBorder<TView>(this TView self, Color color, int width, float radius) where TView : View
		{
			self.NotDestroyed(v =>
			{
				var background = new GradientDrawable();
				var current = v.Background as ColorDrawable;
				background.SetColor(current != null ? current.Color.ToArgb() : Color.Transparent.ToArgb());
				background.SetStroke(width, color);
				background.SetCornerRadius(radius);
				v.SetBackgroundDrawable(background);
			});
			return self;
		}

		internal static TView SetBorder<TView>(this TView self, Color color, int width = 1) where TView : View
		{
			self.NotDestroyed(v =>
			{
				var background = new GradientDrawable();
				var current = v.Background as ColorDrawable;
				background.SetColor(current != null ? current.Color.ToArgb() : Color.Transparent.ToArgb());
				background.SetStroke(width, color);
				v.SetBackgroundDrawable(background);
			});
			return self;
		}

		/// <summary>
		/// A top-to-bottom gradient through the colours, with a border of strokeWidth in strokeColor
		/// and corners of the radius.
		/// </summary>
		internal static GradientDrawable CreateGradient(Color strokeColor, int strokeWidth, float cornerRadius, Color[] colors)
		{
			var argb = new int[colors.Length];
			for (int i = 0; i < colors.Length; i++)
				argb[i] = colors[i].ToArgb();
			var gradient = new GradientDrawable(GradientDrawable.Orientation.TopBottom, argb);
			gradient.SetCornerRadius(cornerRadius);
			if (strokeWidth > 0)
				gradient.SetStroke(strokeWidth, strokeColor);
			return gradient;
		}

		/// <summary>
		/// Tints the drawable with the colour (its shape keeps, its colours become the colour); with
		/// useAlpha the colour's alpha also fades the drawable. Drawables that may not be coloured
		/// (see CanColor) are returned as they are.
		/// </summary>
		internal static TDrawable SetColor<TDrawable>(this TDrawable self, Color color, bool useAlpha = true) where TDrawable : Drawable
		{
			if (MemoryUtils.IsDisposed(self) || !self.CanColor())
				return self;
			self.SetColorFilter(new Color(color.R, color.G, color.B), PorterDuff.Mode.SrcIn);
			if (useAlpha)
				self.SetAlpha(color.A);
			return self;
		}

		internal static TDrawable SetColor<TDrawable>(this TDrawable self, int argb) where TDrawable : Drawable
		{
			return SetColor(self, new Color(argb));
		}

		internal static TDrawable TintDrawable<TDrawable>(this TDrawable self, Color color, bool useAlpha = true) where TDrawable : Drawable
		{
			return SetColor(self, color, useAlpha);
		}

		#endregion

		#region Fragments

		/// <summary>
		/// Shows the fragment in the container (in place of what the container showed) through the
		/// fragment manager, with the enter and exit animations (resource ids; -1: none), and on the
		/// back stack under the tag when addToBackStack.
		/// </summary>
		internal static TFragment DisplayAt<TFragment>(this TFragment fragment, int containerId, global::Android.Support.V4.App.FragmentManager manager, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null) where TFragment : global::Android.Support.V4.App.Fragment
		{
			if (fragment == null || manager == null)
				return fragment;
			var transaction = manager.BeginTransaction();
			if (animationIn != -1 || animationOut != -1)
				transaction.SetCustomAnimations(animationIn == -1 ? 0 : animationIn, animationOut == -1 ? 0 : animationOut);
			transaction.Replace(containerId, fragment, tag);
			if (addToBackStack)
				transaction.AddToBackStack(tag);
			transaction.CommitAllowingStateLoss();
			return fragment;
		}

		internal static TFragment DisplayAt<TFragment>(this TFragment fragment, View container, global::Android.Support.V4.App.FragmentManager manager, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null) where TFragment : global::Android.Support.V4.App.Fragment
		{
			return DisplayAt(fragment, container.GenerateId().Id, manager, animationIn, animationOut, addToBackStack, tag);
		}

		// In a container of the parent fragment's view, as one of its child fragments.
		internal static TFragment DisplayAt<TFragment>(this TFragment fragment, global::Android.Support.V4.App.Fragment parent, int containerId, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null) where TFragment : global::Android.Support.V4.App.Fragment
		{
			return DisplayAt(fragment, containerId, parent.ChildFragmentManager, animationIn, animationOut, addToBackStack, tag);
		}

		internal static TFragment DisplayAt<TFragment>(this TFragment fragment, global::Android.Support.V4.App.Fragment parent, View container, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null) where TFragment : global::Android.Support.V4.App.Fragment
		{
			return DisplayAt(fragment, container.GenerateId().Id, parent.ChildFragmentManager, animationIn, animationOut, addToBackStack, tag);
		}

		/// <summary>
		/// Takes the fragment away through the fragment manager (its own when none is given), with the
		/// animations (resource ids; -1: none).
		/// </summary>
		internal static void Destroy(this global::Android.Support.V4.App.Fragment fragment, int animationIn = -1, int animationOut = -1, global::Android.Support.V4.App.FragmentManager manager = null)
		{
			manager = manager ?? fragment?.FragmentManager;
			if (fragment == null || manager == null)
				return;
			var transaction = manager.BeginTransaction();
			if (animationIn != -1 || animationOut != -1)
				transaction.SetCustomAnimations(animationIn == -1 ? 0 : animationIn, animationOut == -1 ? 0 : animationOut);
			transaction.Remove(fragment);
			transaction.CommitAllowingStateLoss();
		}

		// A child fragment of the parent fragment (shown with DisplayAt(parent, ...)), through the parent's child manager.
		internal static void Destroy(this global::Android.Support.V4.App.Fragment fragment, global::Android.Support.V4.App.Fragment parent, int animationIn = -1, int animationOut = -1)
		{
			Destroy(fragment, animationIn, animationOut, parent?.ChildFragmentManager);
		}

		/// <summary>
		/// Detaches the fragment (its view goes, the manager keeps it to attach again) through the
		/// fragment manager (its own when none is given), with the animations (resource ids; -1: none).
		/// </summary>
		internal static void Detach(this global::Android.Support.V4.App.Fragment fragment, int animationIn = -1, int animationOut = -1, global::Android.Support.V4.App.FragmentManager manager = null)
		{
			manager = manager ?? fragment?.FragmentManager;
			if (fragment == null || manager == null)
				return;
			var transaction = manager.BeginTransaction();
			if (animationIn != -1 || animationOut != -1)
				transaction.SetCustomAnimations(animationIn == -1 ? 0 : animationIn, animationOut == -1 ? 0 : animationOut);
			transaction.Detach(fragment);
			transaction.CommitAllowingStateLoss();
		}

		internal static TFragment DisplayAt<TFragment>(this TFragment fragment, global::Android.Support.V4.App.FragmentActivity activity, int containerId, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null) where TFragment : global::Android.Support.V4.App.Fragment
		{
			return DisplayAt(fragment, containerId, activity.SupportFragmentManager, animationIn, animationOut, addToBackStack, tag);
		}

		#endregion

		#region Seek bars

		/// <summary>
		/// The bar's track from two pictures: the background under the progress, as one layer drawable whose layers carry
		/// the platform's background and progress ids, so that the bar shows the progress up to its value.
		/// </summary>
		internal static void SetProgressDrawable(this ProgressBar self, Drawable progress, Drawable background)
		{
			if (MemoryUtils.IsDestroyed(self) || progress == null || background == null)
				return;
			var layers = new LayerDrawable(new[] { background, progress });
			layers.SetId(0, global::Android.Resource.Id.Background);
			layers.SetId(1, global::Android.Resource.Id.Progress);
			self.SetProgressDrawable(layers);
		}

		/// <summary>
		/// The thumb picture at the size given in pixels (a bitmap is scaled to it; another drawable gets it as bounds).
		/// </summary>
		internal static void SetThumb(this AbsSeekBar self, Drawable thumb, int width, int height)
		{
			if (MemoryUtils.IsDestroyed(self) || thumb == null)
				return;
			var bitmap = (thumb as BitmapDrawable)?.Bitmap;
			if (bitmap != null && width > 0 && height > 0)
				thumb = new BitmapDrawable(self.Resources, Bitmap.CreateScaledBitmap(bitmap, width, height, true));
			thumb.SetBounds(0, 0, width, height);
			self.SetThumb(thumb);
		}

		#endregion

		#region Pagers

		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<global::Android.Support.V4.View.ViewPager, object> scrollDurations =
			new System.Runtime.CompilerServices.ConditionalWeakTable<global::Android.Support.V4.View.ViewPager, object>();

		/// <summary>
		/// How long the pager takes to scroll to another page, in milliseconds; 0 makes page changes
		/// jump (see StackedViewPager). Pagers keep the platform's duration (-1) until it is set.
		/// </summary>
		internal static void SetScrollDuration(this global::Android.Support.V4.View.ViewPager self, int duration)
		{
			if (self == null)
				return;
			scrollDurations.Remove(self);
			scrollDurations.Add(self, duration);
		}

		internal static int GetScrollDuration(this global::Android.Support.V4.View.ViewPager self)
		{
			object duration;
			return self != null && scrollDurations.TryGetValue(self, out duration) ? (int)duration : -1;
		}

		/// <summary>
		/// The fragment of the page the pager shows: of the fragments whose views are the pager's
		/// pages, the one its adapter made the primary item (visible to the user), else the first.
		/// </summary>
		internal static global::Android.Support.V4.App.Fragment GetCurrentFragment(this global::Android.Support.V4.View.ViewPager self)
		{
			if (MemoryUtils.IsDestroyed(self))
				return null;
			var activity = self.Context as global::Android.Support.V4.App.FragmentActivity;
			if (activity == null)
				return null;
			global::Android.Support.V4.App.Fragment first = null;
			foreach (var fragment in PageFragments(activity.SupportFragmentManager, self))
			{
				if (fragment.UserVisibleHint)
					return fragment;
				first = first ?? fragment;
			}
			return first;
		}

		static System.Collections.Generic.IEnumerable<global::Android.Support.V4.App.Fragment> PageFragments(global::Android.Support.V4.App.FragmentManager manager, ViewGroup pager)
		{
			if (manager == null || manager.Fragments == null)
				yield break;
			foreach (var fragment in manager.Fragments)
			{
				if (fragment == null)
					continue;
				if (fragment.View != null && fragment.View.Parent == pager)
					yield return fragment;
				if (fragment.IsAdded)
					foreach (var child in PageFragments(fragment.ChildFragmentManager, pager))
						yield return child;
			}
		}

		#endregion

		#region Touch

		/// <summary>
		/// Lets the ancestors of the type take over the view's touches again (allow), or keeps them
		/// from it while a gesture runs in the view.
		/// </summary>
		internal static void AllowParentTouches<TParent>(this View self, bool allow) where TParent : ViewGroup
		{
			for (var parent = self?.Parent; parent != null; parent = (parent as View)?.Parent)
			{
				var group = parent as TParent;
				if (group != null)
					group.RequestDisallowInterceptTouchEvent(!allow);
			}
		}

		// The setters of the view's position and transformation under the names some screens use.
		internal static void Set_Y(this View self, float y)
		{
			self.NotDestroyed(v => v.SetY(y));
		}

		internal static void Set_RotationY(this View self, float rotationY)
		{
			self.NotDestroyed(v => v.RotationY = rotationY);
		}

		internal static void Set_ScaleX(this View self, float scaleX)
		{
			self.NotDestroyed(v => v.ScaleX = scaleX);
		}

		internal static void Set_ScaleY(this View self, float scaleY)
		{
			self.NotDestroyed(v => v.ScaleY = scaleY);
		}

		/// <summary>
		/// For a pager inside a scrolling list: once a move is more sideways than up or down, the
		/// parents are asked not to take the touch, so the swipe reaches the pager.
		/// </summary>
		internal static bool InterceptSwipe(this View self, MotionEvent ev)
		{
			if (MemoryUtils.IsDestroyed(self) || ev == null)
				return false;

			switch (ev.Action & MotionEventActions.Mask)
			{
				case MotionEventActions.Down:
					swipeStartX = ev.GetX();
					swipeStartY = ev.GetY();
					break;
				case MotionEventActions.Move:
					var dx = Math.Abs(ev.GetX() - swipeStartX);
					var dy = Math.Abs(ev.GetY() - swipeStartY);
					if (dx > dy && self.Parent != null)
					{
						self.Parent.RequestDisallowInterceptTouchEvent(true);
						return true;
					}
					break;
				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
					if (self.Parent != null)
						self.Parent.RequestDisallowInterceptTouchEvent(false);
					break;
			}
			return false;
		}

		static float swipeStartX, swipeStartY;

		internal static bool OnInterceptTouchEventUsuallyOverrided(this View self, MotionEvent ev)
		{
			return InterceptSwipe(self, ev);
		}

		#endregion

		#region Logging

		internal static void Debug(this string message, params object[] args)
		{
			Log.Debug(message, args);
		}

		/// <summary>
		/// Logs a caught exception that the app goes on from: at Debug level, or Warning when
		/// asWarning; with the stack trace unless showStackTrace is false.
		/// </summary>
		internal static void Debug(this Exception exception, string msg = null, bool showStackTrace = true, bool asWarning = false)
		{
			if (exception == null)
				return;
			var text = showStackTrace ? exception.ToString() : exception.Message;
			if (!string.IsNullOrEmpty(msg))
				text = msg + ": " + text;
			if (asWarning)
				Log.Warning("{0}", text);
			else
				Log.Debug("{0}", text);
		}

		/// <summary>
		/// Logs the exception under the name of the object's type.
		/// </summary>
		internal static void Debug(this object source, Exception exception)
		{
			if (exception != null)
				Log.Debug("{0}: {1}", source == null ? "?" : source.GetType().Name, exception);
		}

		#endregion
	}
}
