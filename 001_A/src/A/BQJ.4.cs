/*
 * Declares the web page fragment's base and touch listener, and a navigation bar with back,
 * forward and refresh buttons bound to a DWWebView. Setting the bar's Web moves its FNI
 * subscription from the old view to the new one, and each FNI event runs UpdateState. UpdateState
 * enables or fades each button and sets the bar's visibility. The fragment also offers the item's
 * JSON through an activity from BVI, and gives a view focus on touch.
 */
using System;
using System.Text;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Com.NineOldAndroids.Animations;
using Color = Android.Graphics.Color;

namespace A
{
	/// <summary>
	/// Handles Web Browsing
	/// </summary>
	internal partial class BQJ : NO<LinearLayout>, View.IOnTouchListener
	{
		internal bool HasNavigationBar { get; set; }

		internal override bool YGI
		{
			get
			{
				// True only when QGJ.G rejects the page URL read from the item and VVI.U accepts
				// it.
				var pageUrl = QGJ.J<ApplicationItem, string>(ApplicationItem, x => x[UXG.I(93124)]);
				return !QGJ.G(pageUrl) && VVI.U(pageUrl);
			}
		}

		/*
		 Web control
		 */
		private sealed class WebNavigationBar : LinearLayout
		{
			private DWWebView m_web;
			private bool m_isTransparent;

			// Constructors

			public WebNavigationBar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			public WebNavigationBar(Android.Content.Context context, DWWebView web, Style style) : base(context)
			{
				Style = style;
				Web = web;

				// The bar counts as transparent when the style colour's alpha is 10 or less out of
				// 255; alpha 8, for example, gives a tinted white background and black icons.
				m_isTransparent = Style.C[UXG.I(91931)].A <= 10;

				ApplyStyle();
				CreateButtons();
				// Runs after CreateButtons, so the buttons exist before their state is set.
				UpdateState(null, null);
			}

			internal Style Style { get; private set; }

			internal DWWebView Web
			{
				get
				{
					return m_web;
				}
				set
				{
					// The old view is unhooked first, so it stops calling UpdateState once it is
					// replaced.
					Unhook();
					m_web = value;
					Hook();
					UpdateState(null, null);
				}
			}

			internal DWButton PreviousButton { get; private set; }

			internal DWButton NextButton { get; private set; }


			internal DWButton RefreshButton { get; private set; }

			internal bool CanGoBack => Web.NotDestroyed(x => x.CanGoBack());

			internal bool CanGoForward => Web.NotDestroyed(x => x.CanGoForward());

			/// <summary>
			/// Because this is constant, UpdateState always takes the Show branch.
			/// </summary>
			internal bool CanRefresh => true;

			// Methods

			private void Hide(bool animate = true)
			{
				Visibility = ViewStates.Gone;
			}

			private void Show(bool animate = true)
			{
				Visibility = ViewStates.Visible;
			}

			private void ApplyStyle()
			{
				SetBackgroundColor(m_isTransparent ? RVJ.G(Color.White, 0.9f) : Style.C[UXG.I(91931)]);

				// Add padding to buttons
				AndroidExtensions.C(this, 10);

				// AutoResize ourselves when we are used as an ActionBar
				AndroidExtensions.N(this, -1, -2);
			}

			private void CreateButtons()
			{
				/*
				 Colors
				 */
				var normalColor = m_isTransparent ? Color.Black : default(Color);

				var fadedColor = m_isTransparent ? RVJ.G(Color.Black, 0.45f) : default(Color);

				/*
				 Buttons
				 */

				PreviousButton = new DWButton(Context, Style);
				AndroidExtensions.N(PreviousButton, AndroidExtensions.Ios(33), AndroidExtensions.Ios(33));
				PreviousButton.SetIcon(2130837596, true, fadedColor, normalColor);
				PreviousButton.ND += OnPreviousClick;
				AddView(PreviousButton);

				NextButton = new DWButton(Context, Style);
				AndroidExtensions.N(NextButton, AndroidExtensions.Ios(33), AndroidExtensions.Ios(33));
				NextButton.SetIcon(2130837595, true, fadedColor, normalColor);
				NextButton.ND += OnNextClick;
				AddView(NextButton);

				/*
				 Fillers
				 */
				AddView(new View(Context) { LayoutParameters = new LayoutParams(-1, -1) { Weight = 1f } });

				/*
				 Right
				 */
				RefreshButton = new DWButton(Context, this.Style);
				// The weight-1 filler added just before it pushes the refresh button to the far
				// end of the bar.
				AndroidExtensions.N(RefreshButton, AndroidExtensions.Ios(33), AndroidExtensions.Ios(33));
				RefreshButton.SetIcon(2130837597, true, fadedColor, normalColor);
				RefreshButton.ND += OnRefreshClick;
				AddView(RefreshButton);
			}

			internal void UpdateState(object sender = null, EventArgs e = null)
			{
				PreviousButton.NotDestroyed(b => SetButtonEnabled(b, CanGoBack));
				NextButton.NotDestroyed(b => SetButtonEnabled(b, CanGoForward));
				RefreshButton.NotDestroyed(b => SetButtonEnabled(b, CanRefresh));

				if (CanGoBack || CanGoForward || CanRefresh) // Forward&Backward seems to be broken in Xamarin.Android BCL, just trust the user on this
				{
					Show();
				}
				else
				{
					Hide();
				}
			}

			private void SetButtonEnabled(DWButton button, bool enabled)
			{
				if (!AndroidExtensions.aax(button))
				{
					// Only a real change animates, so repeated UpdateState calls don't restart
					// fades.
					if (button.Enabled != enabled)
					{
						button.Enabled = enabled;

						// Enabling fades alpha from 0.45 to 1 over 100 ms; disabling fades from 1
						// to 0.45.
						float from = enabled ? 0.45f : 1f;
						float to = enabled ? 1f : 0.45f;

						ObjectAnimator.OfFloat(button, UXG.I(107194), from, to).SetDuration(100).Start();
					}
				}
			}

			private void OnPreviousClick(object sender, EventArgs e)
			{
				if (CanGoBack)
				{
					// The button is disabled at once, so repeated taps do nothing until FNI runs
					// UpdateState and sets it again from CanGoBack.
					SetButtonEnabled(PreviousButton, false);
					Web.NotDestroyed(l => l.GoBack());
				}
			}

			private void OnNextClick(object sender, EventArgs e)
			{
				if (CanGoForward)
				{
					SetButtonEnabled(NextButton, false);
					Web.NotDestroyed(l => l.GoForward());
				}
			}

			private void OnRefreshClick(object sender, EventArgs e)
			{
				if (CanRefresh)
				{
					SetButtonEnabled(RefreshButton, false);
					Web.NotDestroyed(l => l.YNI());
				}
			}

			/// <summary>
			/// Assigns events. This method is assigned before the web has been added which means it may not be invoked, make sure you have previously called HookonWebChanged()
			/// </summary>
			private void Hook()
			{
				Web.NotDestroyed(w => w.FNI += UpdateState);
			}

			/// <summary>
			/// Releases events
			/// </summary>
			private void Unhook()
			{
				Web.NotDestroyed(w => w.FNI -= UpdateState);
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					// Going through the setter unhooks UpdateState from the web view before the
					// bar is destroyed.
					Web = null;

					Style = null;

					AndroidExtensions.Destroy(this);
				}

				base.Dispose(disposing);
			}
		}

		internal override void BVI()
		{
			base.BVI();

			var jsonStr = DJG.I(ApplicationItem);
			// Nothing is offered when the item yields no JSON.
			if (string.IsNullOrEmpty(jsonStr)) return;

			var text = new StringBuilder();
			text.AppendLine(UXG.I(217696));
			text.AppendLine();
			text.AppendLine(jsonStr);

			StartActivity(VRJ.I(text.ToString(), EZI.V[UXG.I(217747)]));
		}

		public bool OnTouch(Android.Views.View v, MotionEvent e)
		{
			switch (e.Action)
			{
				case MotionEventActions.Down:
				case MotionEventActions.Up:

					if (!v.HasFocus)
					{
						v.RequestFocus();
					}
					break;
			}

			// Returning false leaves the event to the view's own handling.
			return false;
		}
	}
}
