using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// A menu that lies behind the screen's content: showing it slides the content to the right
	/// until only BehindOffset pixels of it remain at the right edge. A swipe to the right from the
	/// left edge (TouchMode.Margin) or from anywhere (Fullscreen) opens it, a swipe to the left or a
	/// tap on the visible strip of content closes it.
	/// </summary>
	internal class SlidingMenu : RelativeLayout
	{
		internal enum TouchMode
		{
			Margin,
			Fullscreen,
			None
		}

		readonly FrameLayout behind;
		readonly FrameLayout above;
		TouchMode touchModeAbove = TouchMode.Margin;
		int behindOffset;
		bool fadeEnabled = true;
		int shadowWidth;
		Drawable shadowDrawable;
		bool menuShowing;
		float downX, downY;
		bool dragging;

		public SlidingMenu(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public SlidingMenu(Context context) : this(context, null)
		{
		}

		public SlidingMenu(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			behind = new FrameLayout(context) { Visibility = ViewStates.Invisible };
			above = new FrameLayout(context);
			AddView(behind, new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			AddView(above, new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		/// <summary>
		/// Puts the menu into the slot behind the content.
		/// </summary>
		public void SetMenu(View view, ViewGroup.LayoutParams layoutParams = null)
		{
			behind.RemoveAllViews();
			if (view != null)
				behind.AddView(view.RemoveFromParent(), layoutParams ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		public void SetContent(View view, ViewGroup.LayoutParams layoutParams = null)
		{
			above.RemoveAllViews();
			if (view != null)
				above.AddView(view.RemoveFromParent(), layoutParams ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		/// <summary>
		/// Takes the activity's content (slidingWindow false) or its whole window, action bar
		/// included (true), into the sliding part, and takes its place.
		/// </summary>
		public void AttachToActivity(global::Android.App.Activity activity, bool slidingWindow)
		{
			var host = slidingWindow
				? activity.Window.DecorView as ViewGroup
				: activity.FindViewById(global::Android.Views.Window.IdAndroidContent) as ViewGroup;
			if (host == null)
				return;
			var content = host.ChildCount > 0 ? host.GetChildAt(0) : null;
			if (content == this)
				return;
			if (content != null)
				host.RemoveView(content);
			host.AddView(this.RemoveFromParent(), new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			SetContent(content, content == null ? null : content.LayoutParameters);
		}

		public void SetTouchModeAbove(TouchMode mode)
		{
			touchModeAbove = mode;
		}

		/// <summary>
		/// How much of the content stays visible, in pixels, while the menu is shown; the menu is the
		/// rest of the width.
		/// </summary>
		public void SetBehindOffset(int offset)
		{
			behindOffset = Math.Max(0, offset);
			var lp = behind.LayoutParameters;
			if (lp != null && Width > 0)
			{
				lp.Width = Math.Max(0, Width - behindOffset);
				behind.LayoutParameters = lp;
			}
			if (menuShowing)
				above.TranslationX = MenuWidth;
		}

		/// <summary>
		/// Whether the menu fades in while it opens.
		/// </summary>
		public void SetFadeEnabled(bool enabled)
		{
			fadeEnabled = enabled;
		}

		public void SetShadowWidth(int width)
		{
			shadowWidth = Math.Max(0, width);
			Invalidate();
		}

		/// <summary>
		/// Drawn along the left edge of the content while the content has slid away.
		/// </summary>
		public void SetShadowDrawable(Drawable drawable)
		{
			shadowDrawable = drawable;
			Invalidate();
		}

		int MenuWidth
		{
			get { return Math.Max(0, (Width > 0 ? Width : Resources.DisplayMetrics.WidthPixels) - behindOffset); }
		}

		public bool IsMenuShowing()
		{
			return menuShowing;
		}

		public void ShowMenu(bool animate = true)
		{
			if (MemoryUtils.IsDestroyed(this))
				return;
			menuShowing = true;
			behind.Visibility = ViewStates.Visible;
			var lp = behind.LayoutParameters;
			if (lp != null)
			{
				lp.Width = MenuWidth;
				behind.LayoutParameters = lp;
			}
			above.TranslationX = MenuWidth;
			if (animate && fadeEnabled)
				behind.StartAnimation(new global::Android.Views.Animations.AlphaAnimation(0f, 1f) { Duration = 250 });
			Invalidate();
		}

		public void ShowContent(bool animate = true)
		{
			if (MemoryUtils.IsDestroyed(this))
				return;
			menuShowing = false;
			above.TranslationX = 0;
			behind.Visibility = ViewStates.Invisible;
			Invalidate();
		}

		/// <summary>
		/// This menu has no menu on the right, so asking for it shows the content.
		/// </summary>
		public void ShowSecondaryMenu(bool animate = true)
		{
			ShowContent(animate);
		}

		public void Toggle(bool animate = true)
		{
			if (menuShowing)
				ShowContent(animate);
			else
				ShowMenu(animate);
		}

		#region Touch

		int EdgeWidth
		{
			get { return 48.Dip(Context); }
		}

		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			if (touchModeAbove == TouchMode.None && !menuShowing)
				return false;
			switch (ev.Action & MotionEventActions.Mask)
			{
				case MotionEventActions.Down:
					downX = ev.GetX();
					downY = ev.GetY();
					dragging = false;
					// A tap on the strip of content that stays visible closes the menu.
					return menuShowing && downX >= MenuWidth;
				case MotionEventActions.Move:
					var dx = ev.GetX() - downX;
					var dy = ev.GetY() - downY;
					if (Math.Abs(dx) <= Math.Abs(dy) || Math.Abs(dx) < 8.Dip(Context))
						return false;
					var fromEdge = touchModeAbove == TouchMode.Fullscreen || downX <= EdgeWidth;
					dragging = menuShowing ? dx < 0 : (dx > 0 && fromEdge);
					return dragging;
			}
			return false;
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			switch (e.Action & MotionEventActions.Mask)
			{
				case MotionEventActions.Down:
					return menuShowing;
				case MotionEventActions.Up:
					var dx = e.GetX() - downX;
					if (dragging)
					{
						if (!menuShowing && dx > MenuWidth / 3f)
							ShowMenu();
						else if (menuShowing && -dx > MenuWidth / 3f)
							ShowContent();
					}
					else if (menuShowing && downX >= MenuWidth)
						ShowContent();
					dragging = false;
					return true;
			}
			return dragging || menuShowing;
		}

		#endregion

		protected override void DispatchDraw(Canvas canvas)
		{
			base.DispatchDraw(canvas);
			if (shadowDrawable != null && shadowWidth > 0 && above.TranslationX > 0)
			{
				var left = (int)above.TranslationX;
				shadowDrawable.SetBounds(left - shadowWidth, 0, left, Height);
				shadowDrawable.Draw(canvas);
			}
		}
	}
}
