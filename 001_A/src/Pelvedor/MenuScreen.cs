/*
 * Builds a menu screen from the visible children of the application item. QE looks up the scroll
 * view, header frame and content layout. HA loads YTE settings, optionally overrides a base value,
 * prepares a header and an HTML header, and sorts the items. ShowItems then builds the item views
 * on a GY.I callback and adds the header view, the web view and the items, in that order, to the
 * content layout. OnDestroyView releases the views and disposes the items builder.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Controls.ActionBar;

namespace Pelvedor
{
	internal sealed class MenuScreen : JC<LinearLayout>, PW
	{
		public MenuScreen ()
			: base(2130903127, 2131427434)
		{
		}

		public MenuScreen (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		private ScrollView scrollView;

		private FrameLayout headerFrame;

		private LinearLayout contentLayout;

		private JJA itemsBuilder;

		private YTE settings;

		private DWWebView headerWebView;

		private View headerView;

		protected override void QE ()
		{
			base.QE ();
			headerFrame = HW<FrameLayout> (2131427649);
			scrollView = HW<ScrollView> (2131427462);
			contentLayout = HW<LinearLayout> (2131427650);
		}

		protected override void HA ()
		{
			base.HA ();

			// Any failure during setup is logged through UXE.Z, and the screen is left without
			// items.
			try {
				settings = new YTE ();

				settings.Z (ApplicationItem, true);

				if (!string.IsNullOrEmpty (settings.ibn)) {
					base [UQI.Z(108716)] = settings.ibn;
				}

				headerView = jgt ();
				SetupHeader ();
				LoadItems ();
			} catch (Exception ex) {
				UXE.Z (UQI.Z(194936), new object [1] {ex.ToString()});
			}
		}

		public override void QA ()
		{
			base.QA ();

			AMActionBar.Style (ApplicationItem);
		}

		private void SetupHeader ()
		{
			if (settings == null)
				return;

			var html = settings.ibl;

			// With HTML present, a web view is created and the method returns early, leaving the
			// header frame's padding as it was; otherwise that padding is zeroed.
			if (!string.IsNullOrEmpty (html)) {
				headerWebView = new DWWebView (((SW)this).WW) {
					LayoutParameters = new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
					WW = UQI.Z(85789)
				};
				headerWebView.WW (html, true);

				return;
			}

			headerFrame.NotDestroyed (delegate(FrameLayout frame) {
				frame.SetPadding (0, 0, 0, 0);
			});
		}

		private void LoadItems ()
		{
			if (ApplicationItem == null)
				return;

			// Hidden items and those whose Widget equals one value are dropped, and the rest are
			// sorted by Order, then Caption. Example: (1,"B"), (0,"Z"), (1,"A") becomes Z, A, B.
			var items = ApplicationItem.Children.Where (item => item.Visible && item.Widget != UQI.Z(93986))
			                        .OrderBy (item => item.Order)
			                        .ThenBy (item => item.Caption)
			                        .ToList <LMA> ();

			ShowItems (items);
		}

		private void ShowItems (List <LMA> items)
		{
			GY.I (delegate {
				try {
					this.itemsBuilder = new JJA (((SW)this).WW, this.ApplicationItem.O, this.settings);
					var itemsView = this.itemsBuilder.Z (items, false);
					var layoutParams = new LinearLayout.LayoutParams (itemsView.LayoutParameters.Width, itemsView.LayoutParameters.Height) { 
						Weight = 1.0f
					};

					itemsView.LayoutParameters = DQA.Z (layoutParams, DWPadding.co_, EGE.Z (DWAlignment.Left, this.settings.ibd), GravityFlags.Center);

					var padding = this.settings.iay;

					// The callback runs later, so the screen may be gone by then; this check
					// repeats before views are added.
					if (this.yp || KDA.Z (this))
						return;

					// With no header of either kind, the header frame gets a minimum height of
					// padding.Top to keep that space. The bottom padding is applied in both cases.
					if (this.headerView == null && this.headerWebView == null) {
						this.headerFrame.SetMinimumHeight (padding.Top);
						this.scrollView.SetPadding (0, 0, 0, padding.Bottom);
					} else {
						this.scrollView.SetPadding (0, 0, 0, padding.Bottom);
					}


					if (!KDA.Z (itemsView)) {
						(itemsView.LayoutParameters as LinearLayout.LayoutParams).SetMargins ((int)((float)padding.Left * 1f), 0, (int)((float)padding.Right * 1f), 0);
					}

					if (this.contentLayout != null && itemsView != null) {
						this.contentLayout.SetClipChildren (false);
						if (this.yp || KDA.Z (this))
							return;

						var hasHeader = false;

						// Tracks whether a header view was added, so the web view adds padding.Top
						// to its last spacing argument only when no header view sits above it.
						if (this.headerView != null) {
							var headerLayout = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
							this.contentLayout.AddView (this.headerView, headerLayout);
							if (JO.O) {
								(this.headerView as TN).NotDestroyed (view => {
									return view.WW = this.scrollView;
								});
							}

							headerLayout.TopMargin = 0;

							hasHeader = true;
						}

						if (this.headerWebView != null) {
							this.contentLayout.AddView (this.headerWebView, new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
							var spacing = AndroidExtensions.Ios (10);
							AndroidExtensions.Z (this.headerWebView, spacing, spacing, spacing, spacing + (hasHeader ? 0 : padding.Top));
						}

						// The items view is added last, below any header view and web view.
						this.contentLayout.AddView (itemsView);
					}
				} catch (Exception ex) {
					UXE.Z (UQI.Z(587921), ex.ToString ());
				}
			});
		}

		/// <summary>
		/// Each view has W called on it before its reference is cleared, and the items builder is
		/// disposed only if it was created.
		/// </summary>
		public override void OnDestroyView ()
		{
			scrollView.W ();
			scrollView = null;

			headerFrame.W ();
			headerFrame = null;

			contentLayout.W ();
			contentLayout = null;

			if (itemsBuilder != null) {
				itemsBuilder.Dispose ();
				itemsBuilder = null;
			}
			headerFrame = null;
			scrollView = null;
			contentLayout = null;

			base.OnDestroyView ();
		}
	}
}
