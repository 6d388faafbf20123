// Stand-in for Mono.Android's Android.Widget.TabHost: tabs, each an indicator in the TabWidget and a content (a view,
// a view of the layout found by id, or the view that ContentForIntent makes of an activity intent); one is current.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class TabHost : FrameLayout
	{
		readonly List<TabSpec> tabs = new List<TabSpec>();
		int currentTab = -1;
		View currentView;

		public TabHost(Context context) : base(context)
		{
		}

		public TabHost(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected TabHost(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		// The view that the activity of an intent shows, for tabs whose content is an intent (the owning
		// TabActivity runs the activity); null leaves the content empty.
		internal Func<string, Intent, View> ContentForIntent { get; set; }

		public TabWidget TabWidget { get; private set; }

		public FrameLayout TabContentView { get; private set; }

		// Finds the TabWidget (android.R.id.tabs) and the content frame (android.R.id.tabcontent) in the children,
		// making them when the layout has none.
		public void Setup()
		{
			TabWidget = FindViewById(0x01020013) as TabWidget;
			TabContentView = FindViewById(0x01020011) as FrameLayout;
			if (TabWidget == null || TabContentView == null)
			{
				LinearLayout column = new LinearLayout(Context) { Orientation = Orientation.Vertical };
				TabWidget = TabWidget ?? new TabWidget(Context) { Id = 0x01020013 };
				TabContentView = TabContentView ?? new FrameLayout(Context) { Id = 0x01020011 };
				column.AddView(TabWidget, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
				column.AddView(TabContentView, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1f));
				AddView(column, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			}
			TabWidget.TabSelected = index => CurrentTab = index;
		}

		public TabSpec NewTabSpec(string tag)
		{
			if (tag == null)
				throw new ArgumentNullException("tag", "tag must be non-null");
			return new TabSpec(this, tag);
		}

		public void AddTab(TabSpec tabSpec)
		{
			if (TabWidget == null)
				Setup();
			if (tabSpec.Indicator == null)
				throw new ArgumentException("you must specify a way to create the tab indicator.");
			if (!tabSpec.HasContent)
				throw new ArgumentException("you must specify a way to create the tab content");
			TabWidget.AddView(tabSpec.Indicator);
			tabs.Add(tabSpec);
			if (currentTab == -1)
				CurrentTab = 0;
		}

		public int CurrentTab
		{
			get { return currentTab; }
			set
			{
				if (value < 0 || value >= tabs.Count || value == currentTab)
					return;
				if (currentTab >= 0)
					TabWidget.GetChildTabViewAt(currentTab).Selected = false;
				currentTab = value;
				TabSpec spec = tabs[value];
				TabWidget.GetChildTabViewAt(value).Selected = true;
				if (currentView != null)
					currentView.Visibility = ViewStates.Gone;
				currentView = spec.ContentView();
				if (currentView != null)
				{
					if (currentView.Parent == null)
						TabContentView.AddView(currentView, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
					currentView.Visibility = ViewStates.Visible;
				}
			}
		}

		public View CurrentView
		{
			get { return currentView; }
		}

		// One tab: its tag, its indicator and how its content is made.
		public sealed class TabSpec : Java.Lang.Object
		{
			readonly TabHost host;
			Func<View> content;
			View made;

			internal TabSpec(TabHost host, string tag)
			{
				this.host = host;
				Tag = tag;
			}

			public string Tag { get; private set; }

			internal View Indicator { get; private set; }

			internal bool HasContent
			{
				get { return content != null; }
			}

			internal View ContentView()
			{
				return made ?? (made = content());
			}

			public TabSpec SetIndicator(string label)
			{
				TextView text = new TextView(host.Context);
				text.Text = label;
				text.Gravity = GravityFlags.Center;
				Indicator = text;
				return this;
			}

			public TabSpec SetIndicator(View view)
			{
				Indicator = view;
				return this;
			}

			public TabSpec SetContent(int viewId)
			{
				content = () =>
				{
					View view = host.TabContentView.FindViewById(viewId);
					if (view == null)
						throw new Java.Lang.RuntimeException("Could not create tab content because could not find view with id " + viewId);
					return view;
				};
				return this;
			}

			public TabSpec SetContent(Intent intent)
			{
				content = () => host.ContentForIntent != null ? host.ContentForIntent(Tag, intent) : null;
				return this;
			}
		}
	}
}
