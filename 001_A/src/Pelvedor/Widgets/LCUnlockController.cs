/*
 * Presents a locked application item inside a scroll view: the lock's optional image and HTML
 * description, followed by an input control chosen by the lock type. The control is created by
 * reflection and receives this controller, while the controller listens for the lock's DidUnlock
 * event. When the lock opens while the screen is shown, sibling items that share the lock are
 * invalidated and the item is popped and displayed again. OnDestroyView calls the control's
 * CleanUp and detaches the handler.
 */
using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;
using Pelvedor.Widgets;
using MitaDex;
using ContentLockType = Pelvedor.Environment.ContentLockType;

namespace Pelvedor.Widgets {
	/// <summary>
	/// Is the presenter for the lock screen
	/// </summary>
	[PelvedorID("48D93897-7781-4220-A10A-C75B8915673D")]
	class LCUnlockController : WidgetBase {
		LinearLayout linContent;

		DWImageView imgLocked;

		DWWebView wvHeader;

		private LCUnlockControl unlockControl;

		/// <summary>
		/// Types listed here get MatchParent height instead of WrapContent, so they fill the
		/// remaining space.
		/// </summary>
		Type[] LargeControls = new Type[] { typeof(LCQRCodeScannerControl), typeof(LCLocationControl) };

		public LCUnlockController() : base(Resource.Layout.widget_content_placeholder, Resource.String.building_block_lock_name_de) { }

		public LCUnlockController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner) {
		}

		protected override void ActivityDidWire() {
			base.ActivityDidWire();

			// With no lock there is nothing to present, so the item is popped and no handler is
			// attached.
			if (ApplicationItem.ContentLock == null) {
				UIManager.Pop(ApplicationItem);
				return;
			}

			ApplicationItem.ContentLock.DidUnlock += HandleUnlockCompleted;

			var scrollView = new ScrollView(Context);
			// FillViewport stretches the content to the scroll view's height, which gives
			// MatchParent children such as the large controls room to fill.
			scrollView.FillViewport = true;
			scrollView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

			linContent = new LinearLayout(Context);
			linContent.Orientation = Orientation.Vertical;
			linContent.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
			{
				TopMargin = 10,
				BottomMargin = 10,
				LeftMargin = 10,
				RightMargin = 10
			};



			// Image has been set
			if (!string.IsNullOrEmpty(LockImageUrl)) {
				imgLocked = new DWImageView(Context);
				imgLocked.SetAdjustViewBounds(true);
				imgLocked.ImageScaleType = DWImageView.DWScaleType.iPhoneTrueSize;
				imgLocked.ImageUrl = LockImageUrl;
				imgLocked.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
				{
					TopMargin = 10,
					BottomMargin = 10,
					LeftMargin = 10,
					RightMargin = 10,
					Gravity = GravityFlags.CenterHorizontal,
				};

				linContent.AddView(imgLocked); // Add image, set layout...
			}



			// Description has been set...
			if (!string.IsNullOrEmpty(Description)) {
				wvHeader = new DWWebView(Context, ApplicationItem.Style);
				wvHeader.HtmlTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
				wvHeader.LoadHtml(Description);
				wvHeader.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
				{
					TopMargin = 10,
					BottomMargin = 10,
					LeftMargin = 10,
					RightMargin = 10,
					Gravity = GravityFlags.CenterHorizontal,
				};

				linContent.AddView(wvHeader); // Add detail view, set layout...
			}

			// Control has been set
			var type = GetUnlockControl();
			if (type != null) {
				var index = Array.IndexOf(LargeControls, type);
				// Only types with a (ContentLock, LCUnlockController) constructor are built; a
				// type without one adds no control. index is -1 for any type not in LargeControls.
				var cons = type.GetConstructor(new[] { typeof(ContentLock), typeof(LCUnlockController) });

				if (cons != null) {
					unlockControl = (LCUnlockControl)cons.Invoke(new object[] { ApplicationItem.ContentLock, this });
					var subControlParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
					{
						Gravity = GravityFlags.CenterHorizontal,
					};

					if (index >= 0) {
						subControlParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
						{
							Gravity = GravityFlags.CenterHorizontal,
						};
					}

					unlockControl.LayoutParameters = subControlParams;
					linContent.AddView(unlockControl, subControlParams);
				}
			}

			scrollView.AddView(linContent);

			(rootview as LinearLayout).AddView(scrollView);
		}

		/// <summary>
		/// Maps the lock type to a control type; any other type returns null, and the screen then
		/// shows only the image and description.
		/// </summary>
		private Type GetUnlockControl() {
			switch (ApplicationItem.ContentLock.LockType) {
				case ContentLockType.Password:
					return typeof(LCPasswordControl);
				case ContentLockType.GpsLocation:
					return typeof(LCLocationControl);
				case ContentLockType.QRCode:
					return typeof(LCQRCodeScannerControl);
				case ContentLockType.PinCode:
					return typeof(LCPinCodeControl);
				case ContentLockType.AuthorizationLevel:
					return typeof(LCAuthorizationControl);
				case ContentLockType.UserGroups:
					return typeof(LCUserGroupControl);
				default:
					return null;
			}
		}

		public override void OnShow() {
			base.OnShow();

			// The QR control is activated on every show; for any other control the cast yields
			// null and nothing happens.
			wvHeader.NotDestroyed(v => v.Resume());

			(unlockControl as LCQRCodeScannerControl)?.ActivateScanner();
		}

		public override void OnHide() {
			base.OnHide();
			wvHeader.NotDestroyed(v => v.Pause());
		}

		/// <summary>
		/// The control is cleaned up first, then the handler is removed if the lock still exists.
		/// </summary>
		public override void OnDestroyView() {
			if (unlockControl != null)
				unlockControl.CleanUp();

			if (ApplicationItem.ContentLock != null)
				ApplicationItem.ContentLock.DidUnlock -= HandleUnlockCompleted;

			base.OnDestroyView();
		}

		/// <summary>
		/// Handles the completed unlock of the content lock.
		/// </summary>
		private void HandleUnlockCompleted(object sender, EventArgs e) {
			// Reacts only while the screen is visible and the lock is open; an unlock that happens
			// while the screen is hidden does nothing here.
			if (IsShown && !ApplicationItem.ContentLock.IsLocked) {

				//
				// Show all child application items again, because we know that our parent finnaly has the right rights to display the content.
				//
				var parent = ApplicationItem.Parent;
				if (parent != null) {
					// Siblings are matched by reference to the same lock object and invalidated.
					parent.Children.Where(appItem => appItem.ContentLock == ApplicationItem.ContentLock).ForEach(appItem => appItem.Invalidate());
				}

				// Popping and then displaying the same item rebuilds its screen now that the lock
				// is open.
				UIManager.Pop(ApplicationItem);
				UIManager.Display(ApplicationItem);
			}
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description { get { return ApplicationItem.ContentLock["Description"]; } }

		/// <summary>
		/// Gets the lock image URL.
		/// </summary>
		/// <value>The lock image URL.</value>
		public string LockImageUrl { get { return ApplicationItem.ContentLock["LockImage"]; } }
	}
}
