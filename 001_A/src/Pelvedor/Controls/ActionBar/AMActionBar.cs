using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Helpers;

namespace Pelvedor.Controls.ActionBar
{
	/// <summary>
	/// The bar at the top of a screen, 44 iPhone points high: on the left a back or home button, in
	/// the middle the title and a busy indicator, on the right the screen's buttons and actions.
	/// Text buttons are found again by their text, typed buttons by their kind; Remove... returns the
	/// place the button had (-1 when there was none), so a button put back with that index keeps
	/// its place.
	/// </summary>
	internal class AMActionBar : LinearLayout
	{
		internal const int BarHeight = 44;

		readonly LinearLayout left;
		readonly LinearLayout right;
		readonly ProgressBar progressBar;
		readonly Dictionary<string, View> buttonsByText = new Dictionary<string, View>();
		readonly Dictionary<DWButtonType, View> buttonsByType = new Dictionary<DWButtonType, View>();
		readonly Dictionary<IAction, View> actions = new Dictionary<IAction, View>();
		View backButton;
		bool statusBarEnabled = true;

		public AMActionBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public AMActionBar(Context context, Style style) : base(context)
		{
			BarStyle = style ?? Pelvedor.Style.FetchByContext(context);
			Orientation = Orientation.Horizontal;
			SetGravity(GravityFlags.CenterVertical);
			LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, BarHeight.Ios());

			left = new LinearLayout(context) { Orientation = Orientation.Horizontal };
			left.SetGravity(GravityFlags.CenterVertical);
			AddView(left, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent));

			TitleView = new TextView(context) { Gravity = GravityFlags.Center };
			TitleView.SetSingleLine(true);
			AddView(TitleView, new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent) { Weight = 1 });

			progressBar = new ProgressBar(context) { Visibility = ViewStates.Gone };
			AddView(progressBar, new LinearLayout.LayoutParams(28.Ios(), 28.Ios()));

			right = new LinearLayout(context) { Orientation = Orientation.Horizontal };
			right.SetGravity(GravityFlags.CenterVertical | GravityFlags.Right);
			AddView(right, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent));

			ApplyStyle(BarStyle);
		}

		/// <summary>
		/// The style the bar is drawn in.
		/// </summary>
		internal Style BarStyle { get; private set; }

		public TextView TitleView { get; private set; }

		/// <summary>
		/// When false, only the first styling (isInitialization) takes effect; later ones are
		/// ignored, so a dialog keeps the look it opened with.
		/// </summary>
		public bool AllowChanges { get; set; } = true;

		#region Look

		void ApplyStyle(Style style)
		{
			SetBackgroundColor(style.Colors["NavigationBarColor", "HeaderColor"]);
			TitleView.SetTextColor(style.TitleColor);
			TitleView.SetFont(style, global::Android.Graphics.TypefaceStyle.Bold);
		}

		/// <summary>
		/// Dresses the bar for the item: its style's colours and font, and its caption as title (unless
		/// the theme turns titles off for it).
		/// </summary>
		public void Style(ApplicationItem item, bool isInitialization = false)
		{
			if (item == null || (!AllowChanges && !isInitialization) || MemoryUtils.IsDestroyed(this))
				return;
			BarStyle = item.Style;
			ApplyStyle(BarStyle);
			SetTitle(item);
		}

		// The names other versions of the screens use for Style.
		public void With(ApplicationItem item, bool isInitialization = false)
		{
			Style(item, isInitialization);
		}

		public void ForItem(ApplicationItem item)
		{
			Style(item);
		}

		public void Populate(ApplicationItem item, bool isInitialization)
		{
			Style(item, isInitialization);
		}

		// Returns the bar, as callers chain on it (PatternActivity.SetTitle's NotDestroyed<AMActionBar, AMActionBar>).
		public AMActionBar SetTitle(string title)
		{
			TitleView.NotDestroyed(t => t.Text = title ?? string.Empty);
			return this;
		}

		public AMActionBar SetTitle(ApplicationItem item)
		{
			return SetTitle(SharedUtil.GetDisplayTileForAppitem(item));
		}

		public void ShowProgressBar()
		{
			progressBar.NotDestroyed(p => p.Visibility = ViewStates.Visible);
		}

		public void HideProgressBar()
		{
			progressBar.NotDestroyed(p => p.Visibility = ViewStates.Gone);
		}

		/// <summary>
		/// Whether the bar reaches under the status bar when the window draws there.
		/// </summary>
		public bool StatusBarEnabled
		{
			get { return statusBarEnabled; }
			set
			{
				statusBarEnabled = value;
				CheckStatusBar();
			}
		}

		/// <summary>
		/// When the window draws under a translucent status bar (and StatusBarEnabled), the bar grows
		/// by the status bar's height and keeps its content below it; otherwise it has no such room.
		/// </summary>
		public void CheckStatusBar()
		{
			if (MemoryUtils.IsDestroyed(this))
				return;
			var activity = Context as global::Android.App.Activity;
			var window = activity == null ? null : activity.Window;
			var underStatusBar = statusBarEnabled && window != null && window.Attributes != null
				&& (window.Attributes.Flags & WindowManagerFlags.TranslucentStatus) != 0;
			var top = underStatusBar ? SystemInfo.StatusbarHeight : 0;
			SetPadding(PaddingLeft, top, PaddingRight, PaddingBottom);
			var lp = LayoutParameters;
			if (lp != null)
			{
				lp.Height = BarHeight.Ios() + top;
				LayoutParameters = lp;
			}
		}

		#endregion

		#region Buttons

		DWButton CreateTypedButton(DWButtonType type, Action onClick, int size)
		{
			var button = new DWButton(Context, BarStyle) { Text = string.Empty };
			button.SetDWStateList(UIHelpers.CreateButtonStateList(button, BarStyle, type, BarStyle.IconColor));
			button.LayoutParameters = new LinearLayout.LayoutParams(size.Ios(), size.Ios()) { LeftMargin = 4.Ios(), RightMargin = 4.Ios() };
			if (onClick != null)
				button.OnClick += (sender, e) => onClick();
			return button;
		}

		static int Insert(LinearLayout container, View view, int index)
		{
			view.RemoveFromParent();
			if (index < 0 || index > container.ChildCount)
				index = container.ChildCount;
			container.AddView(view, index);
			return index;
		}

		static int Remove(LinearLayout container, View view)
		{
			if (view == null || MemoryUtils.IsDestroyed(container))
				return -1;
			var index = container.IndexOfChild(view);
			if (index >= 0)
				container.RemoveView(view);
			return index;
		}

		/// <summary>
		/// A text button on the right, found again by its text.
		/// </summary>
		public View AddButton(string text, Action onClick, int index = -1)
		{
			RemoveButton(text);
			var button = new DWButton(Context, BarStyle) { Text = text ?? string.Empty };
			button.SetTextColor(BarStyle.TitleColor);
			button.SetBackgroundColor(Color.Transparent);
			if (onClick != null)
				button.OnClick += (sender, e) => onClick();
			return AddCustomButtonView(text, button, index);
		}

		/// <summary>
		/// The view on the right at the index (at the end when -1), found again by the text.
		/// </summary>
		public View AddCustomButtonView(string text, View view, int index = -1)
		{
			if (view == null || MemoryUtils.IsDestroyed(this))
				return view;
			var key = text ?? string.Empty;
			View old;
			if (buttonsByText.TryGetValue(key, out old) && old != view)
				Remove(right, old);
			buttonsByText[key] = view;
			Insert(right, view, index);
			return view;
		}

		public int RemoveButton(string text)
		{
			View view;
			if (!buttonsByText.TryGetValue(text ?? string.Empty, out view))
				return -1;
			buttonsByText.Remove(text ?? string.Empty);
			return Remove(right, view);
		}

		public int RemoveButton(View view)
		{
			foreach (var entry in buttonsByText.Where(e => e.Value == view).ToList())
				buttonsByText.Remove(entry.Key);
			foreach (var entry in buttonsByType.Where(e => e.Value == view).ToList())
				buttonsByType.Remove(entry.Key);
			return Remove(right, view);
		}

		/// <summary>
		/// The theme's button of that kind on the right, size iPhone points square.
		/// </summary>
		public View AddButtonOfType(DWButtonType type, Action onClick, int size = 34, int index = -1)
		{
			RemoveButtonOfType(type);
			var button = CreateTypedButton(type, onClick, size);
			buttonsByType[type] = button;
			Insert(right, button, index);
			return button;
		}

		public int RemoveButtonOfType(DWButtonType type)
		{
			View view;
			if (!buttonsByType.TryGetValue(type, out view))
				return -1;
			buttonsByType.Remove(type);
			return Remove(right, view);
		}

		/// <summary>
		/// The back (or home) button on the left; there is at most one.
		/// </summary>
		public View AddBackButton(Action onBack, DWButtonType type = DWButtonType.BackButton)
		{
			RemoveBackButton();
			backButton = CreateTypedButton(type, onBack, 34);
			Insert(left, backButton, 0);
			return backButton;
		}

		public View AddHomeButton(Action onClick, DWButtonType type = DWButtonType.HomeButton)
		{
			return AddBackButton(onClick, type);
		}

		public void RemoveBackButton()
		{
			Remove(left, backButton);
			backButton = null;
		}

		public View AddInfoButton(Action onClick)
		{
			return AddButtonOfType(DWButtonType.InfoButton, onClick);
		}

		public void RemoveInfoButton()
		{
			RemoveButtonOfType(DWButtonType.InfoButton);
		}

		/// <summary>
		/// The info button, e.g. as anchor of its pop-up menu; null when there is none.
		/// </summary>
		public View GetInfoButton()
		{
			View view;
			return buttonsByType.TryGetValue(DWButtonType.InfoButton, out view) ? view : null;
		}

		public View GetInfoButtonView()
		{
			return GetInfoButton();
		}

		public View AddPreviousButton(Action onClick)
		{
			return AddButtonOfType(DWButtonType.SegmentPageUp, onClick);
		}

		public View AddNextButton(Action onClick)
		{
			return AddButtonOfType(DWButtonType.SegmentPageDown, onClick);
		}

		/// <summary>
		/// Enables or disables the previous (SegmentPageUp) or next (SegmentPageDown) button.
		/// </summary>
		public void SetEnabledNavigationButton(DWButtonType type, bool enabled)
		{
			View view;
			if (buttonsByType.TryGetValue(type, out view))
				view.SetEnabledState(enabled, false);
		}

		#endregion

		#region Actions

		/// <summary>
		/// An icon button on the right that performs the action; with first it comes before the other
		/// buttons. The gravity places the icon within its button.
		/// </summary>
		public View AddAction(IAction action, bool first = false, GravityFlags gravity = GravityFlags.Center)
		{
			return AddAction(action, first ? 0 : -1, gravity);
		}

		/// <summary>
		/// The same at a place among the buttons on the right (-1: last).
		/// </summary>
		public View AddAction(IAction action, int index, GravityFlags gravity = GravityFlags.Center)
		{
			if (action == null || MemoryUtils.IsDestroyed(this))
				return null;
			RemoveAction(action);
			var button = new ImageButton(Context);
			button.SetImageDrawable(action.ImageDrawable);
			button.SetBackgroundColor(Color.Transparent);
			button.SetScaleType(ImageView.ScaleType.FitCenter);
			button.LayoutParameters = new LinearLayout.LayoutParams(34.Ios(), 34.Ios()) { Gravity = gravity };
			button.Click += (sender, e) => action.PerformAction();
			actions[action] = button;
			Insert(right, button, index);
			return button;
		}

		public int RemoveAction(IAction action)
		{
			View view;
			if (action == null || !actions.TryGetValue(action, out view))
				return -1;
			actions.Remove(action);
			return Remove(right, view);
		}

		public bool HasAction(IAction action)
		{
			return action != null && actions.ContainsKey(action);
		}

		public void RemoveAllActions()
		{
			foreach (var action in actions.Keys.ToList())
				RemoveAction(action);
		}

		/// <summary>
		/// Takes every button and action off the bar and empties the title.
		/// </summary>
		public void Clear()
		{
			RemoveAllActions();
			foreach (var text in buttonsByText.Keys.ToList())
				RemoveButton(text);
			foreach (var type in buttonsByType.Keys.ToList())
				RemoveButtonOfType(type);
			RemoveBackButton();
			HideProgressBar();
			SetTitle(string.Empty);
		}

		#endregion
	}
}
