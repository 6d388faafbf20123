/*
 * A diagnostics activity that builds its screen in code: a scrolling log text view, a separator
 * line and titled rows of buttons. Each button wraps an action that forces a garbage collection,
 * calls ZBB.jgh, clears the log, appends state dumps or text, or finishes another activity.
 * Refresh appends a cache report, a memory report and a numbered line, and the cache report also
 * shows the change in D since the previous refresh. Show stores the caller in a static field that
 * the finish helpers prefer over their ZE.P fallbacks, and OnDestroy clears that field.
 */
namespace Pelvedor
{
	using System;
	using global::Android.App;
	using global::Android.Content;
	using global::Android.Gms.Maps;
	using global::Android.Gms.Maps.Model;
	using global::Android.OS;
	using global::Android.Runtime;
	using global::Android.Util;
	using global::Android.Views;
	using global::Android.Widget;
	using global::Android.Content.PM;

	/// <summary>
	/// Debug activity.
	/// </summary>
	[Activity(WindowSoftInputMode = global::Android.Views.SoftInput.StateHidden|global::Android.Views.SoftInput.AdjustResize, ConfigurationChanges=global::Android.Content.PM.ConfigChanges.Orientation|global::Android.Content.PM.ConfigChanges.KeyboardHidden|global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public sealed class DebugActivity : global::Android.App.Activity
	{
		#region Static fields
		/// <summary>
		/// Static, so the value from Show outlives any single instance until OnDestroy sets it back
		/// to null.
		/// </summary>
		private static global::Android.App.Activity baseActivity;
		#endregion
		
		#region Fields
		/// <summary>
		/// Reset to 0 in OnCreate and post-incremented by each Refresh, so the first line shows 0,
		/// then 1, and so on.
		/// </summary>
		private int iCount;
		private TextView textViewLog;
		/// <summary>
		/// Stays null until the first AddCacheText, so the first cache report has no difference
		/// line.
		/// </summary>
		private global::A.TCB.RCB? oldCachedAppsData=null;
		private global::A.ZBB.QBB? oldMemoryInfoData=null;
		#endregion

		#region Constructor
		public DebugActivity(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public DebugActivity()
		{
		}
		#endregion

		#region Static functions

        internal static void Show(global::Android.App.Activity activity = null)
		{
			baseActivity = activity;
            global::A.EG.A(typeof(DebugActivity), activity);
		}

		#endregion

		#region Overriden functions
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
            // Must come before CreateButtons, whose FindViewById calls look for 2131427451 inside
            // this content view.
            this.SetContentView(2130903094);

			iCount = 0;
			// CreateButtons creates textViewLog, which Refresh writes to through AddText, so this
			// order is required.
			CreateButtons();
			this.Refresh();
		}

		protected override void OnDestroy()
		{
			baseActivity = null;
			base.OnDestroy();
		}
		#endregion

		#region Function functions
		/// <summary>
		/// Refreshes text.
		/// </summary>
		private void Refresh()
		{
			this.AddCacheText();
			this.AddMemoryText();
			var format = global::A.ZCD.A(117233);
			this.AddText(global::A.BBB.A(format, iCount++, new object[0]));
		}

		/// <summary>
		/// Adds disk cache text.
		/// </summary>
		private void AddCacheText ()
		{
			var cachedAppsData = global::A.TCB.jgr();
		    var text = global::A.ZCD.A(117288);
			if (oldCachedAppsData.HasValue)
				text += global::A.BBB.A(global::A.ZCD.A(117367), global::A.BBB.B(cachedAppsData.D - oldCachedAppsData.Value.D), new object[0]);
			text += cachedAppsData.A().Replace(global::A.ZCD.A(117410), global::A.ZCD.A(76661));
			this.AddText (text);
			// XOC.C receives the report text without the replacement applied for the log.
			global::A.XOC.C(cachedAppsData.A(), new object[0]);
			oldCachedAppsData = cachedAppsData;
		}

        private void AddMemoryText ()
		{
			var memoryInfoData = global::A.ZBB.jgi();
		    this.AddText(global::A.ZCD.A(117417) + memoryInfoData.A().Replace(global::A.ZCD.A(117410), global::A.ZCD.A(76661)));
		    global::A.XOC.C(memoryInfoData.A(), new object[0]);
			oldMemoryInfoData = memoryInfoData;
		}

		/// <summary>
		/// Adds the given text in the log text box.
		/// </summary>
		/// <param name='text'>Text to add.</param>
        private void AddText(string text)
		{
		    // New text is prepended, so the newest entry is at the top. The separator and the old
		    // text follow only when BBB.C returns false for the current log; otherwise the log
		    // becomes just the new text.
		    textViewLog.Text = text + (!global::A.BBB.C(textViewLog.Text) ? global::A.ZCD.A(117498) + textViewLog.Text : "");
		}

		/// <summary>
		/// Creates the buttons.
		/// </summary>
		private void CreateButtons()
		{
			var layout = FindViewById<ViewGroup>(2131427451);

			var scrollView = new ScrollView(this);
			// -1 is MATCH_PARENT in both directions. The weight of 99 is the only weight given to
			// the parent's direct children here.
			var layoutParams = new LinearLayout.LayoutParams(-1, -1);
			layoutParams.Weight = 99;
			scrollView.LayoutParameters=layoutParams;
			layout.AddView(scrollView);

			textViewLog=new TextView(this);
			textViewLog.SetTextColor(global::Android.Graphics.Color.White);

			// Long lines scroll sideways instead of wrapping.
			textViewLog.SetHorizontallyScrolling (true);
			scrollView.AddView(textViewLog);

			var line = new View (this);
			line.LayoutParameters = new LinearLayout.LayoutParams (-1, 2);
			line.SetBackgroundColor (global::Android.Graphics.Color.White);
			layout.AddView (line);

            // Each row is added to the same parent right away, so rows appear in call order below
            // the separator, and layout_0 can be reused for the next row.
            var layout_0 = this.CreateHorizontalLayout(global::A.ZCD.A(117503));
            layout_0.AddView(this.CreateButton(global::A.ZCD.A(117518), new System.Action(CollectGarbage)));

			layout_0 = this.CreateHorizontalLayout(global::A.ZCD.A(117539));
            layout_0.AddView(this.CreateButton(global::A.ZCD.A(117558), new System.Action(ClearCache)));
		    layout_0.AddView(this.CreateButton(global::A.ZCD.A(117597), new System.Action(ClearLog)));

			layout_0 = this.CreateHorizontalLayout(global::A.ZCD.A(117616));
            layout_0.AddView(this.CreateButton(global::A.ZCD.A(117647), new System.Action(AddDetailedState)));
            layout_0.AddView(this.CreateButton(global::A.ZCD.A(117672), new System.Action(AddState)));
            layout_0.AddView(this.CreateButton(global::A.ZCD.A(117681), new System.Action(AddInfo)));

			layout_0 = this.CreateHorizontalLayout(global::A.ZCD.A(117694));
            layout_0.AddView(this.CreateButton(global::A.ZCD.A(117715), new System.Action(FinishBase)));
            layout_0.AddView(this.CreateButton(global::A.ZCD.A(117742), new System.Action(FinishAll)));
		}

		/// <summary>
		/// Creates the horizontal layout.
		/// </summary>
		/// <returns>The buttton linear layout.</returns>
        private global::Android.Widget.LinearLayout CreateHorizontalLayout(string title)
		{
			var layout=FindViewById<ViewGroup>(2131427451);
			var layoutParams = new LinearLayout.LayoutParams(-1, -2);
			var linearLayout = new LinearLayout(this);
			linearLayout.LayoutParameters = layoutParams;
            linearLayout.Orientation = global::Android.Widget.Orientation.Horizontal;
			layout.AddView(linearLayout);
			return linearLayout;
		}
		/// <summary>
		/// Adds a button to the given layout.
		/// </summary>
		private global::Android.Widget.Button CreateButton(string text, System.Action action)
		{
            // Each button gets its own handler instance holding its action, so the Click event can
            // be wired to an instance method.
            var clickHandler = new DebugActivity.ButtonClickHandler() { action = action };
            // With MATCH_PARENT width and equal weight 1, the buttons in one horizontal row split
            // its width equally.
            var layoutParams = new LinearLayout.LayoutParams(-1, -2) { Weight = 1 };
            var textView = new Button(this) { LayoutParameters = layoutParams, Text = text };
            textView.Click += clickHandler.OnClick;
		    return textView;
		}

		private void FinishBaseActivity()
		{
			// baseActivity is null when Show was called without an activity or after this
			// activity's OnDestroy; ZE.P.A is used in those cases.
			var activity = baseActivity ?? global::A.ZE.P.A;
			activity.Finish();
		}
		private void FinishRootActivity()
		{
			var activity = baseActivity ?? global::A.ZE.P.B;
			activity.Finish();
		}
		#endregion

		#region Button event functions
		private void CollectGarbage()
		{
			// Refresh runs after the collection, so the memory report shows the state that follows
			// it.
			GC.Collect ();
			this.Refresh ();
		}

		private void ClearCache()
		{
		    global::A.ZBB.jgh();
			this.Refresh ();
		}

		private void ClearLog()
		{
			this.textViewLog.Text = "";
		}

		private void AddDetailedState()
		{
			this.AddText (global::A.HQC.A(global::A.ELC.A,0).Trim());
		}

		private void AddState()
		{
			this.AddText (global::A.HQC.A(global::A.ELC.A,false).Trim());
		}

		private void AddInfo()
		{
		    this.AddText(global::A.ZCD.A(117773));
		}

		private void FinishBase()
		{
			FinishBaseActivity ();
			this.Refresh ();
		}

		private void FinishAll()
		{
			FinishRootActivity ();
			this.Refresh ();
		}
		#endregion

        private sealed class ButtonClickHandler
        {
            public System.Action action;

            /// <summary>
            /// Matches the EventHandler signature and hands the stored action to BBB.A rather than
            /// invoking it directly.
            /// </summary>
            public void OnClick(object sender, EventArgs e)
            {
                global::A.BBB.A(this.action);
            }
        }
    }
}
