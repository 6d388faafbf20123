/*
 * Shows a locked content item: an optional image, an optional HTML message and a view chosen by
 * lock type. That view is built by reflection from a constructor taking the lock and this screen.
 * An item without a content lock is popped as soon as it is wired. The screen listens for
 * DidUnlock from wiring until OnDestroyView. When the lock opens while the screen is shown, every
 * sibling sharing the same lock is passed to VZ.N and the item is popped and displayed again. The
 * message web view is resumed and paused with the screen's visibility.
 */
using A;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Reflection;
using Pelvedor;
using Android.Views;
using System.Linq;
using Android.Webkit;
using Android.Views.InputMethods;
using MJ = Pelvedor.Environment;

namespace A
{
	[EN("48D93897-7781-4220-A10A-C75B8915673D")]
	internal sealed class XZN : OO
	{
		private LinearLayout contentLayout;
		private DWImageView lockImage;
		private DWWebView messageWebView;
		private IZN lockView;

        /// <summary>
        /// Lock views of these types fill the available height; every other lock view wraps its
        /// content.
        /// </summary>
        private Type[] fullHeightLockTypes = new Type[] { typeof(JZN), typeof(FZN)};

		public XZN() : base(2130903095, 2131493001)
		{
		}

		public XZN(IntPtr handle, Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
		{
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			if (ApplicationItem.ContentLock == null)
			{
                // Returning here skips the DidUnlock subscription and all view building.
                UIManager.Pop(ApplicationItem);
				return;
			}
			// Removed again in OnDestroyView, which checks for a lock before unsubscribing.
			ApplicationItem.ContentLock.DidUnlock += OnContentLockChanged;
			ScrollView scrollView = new ScrollView(Context)
			{
				FillViewport = true,
				LayoutParameters = new ViewGroup.LayoutParams(-1, -1)
			};
			contentLayout = new LinearLayout(Context)
			{
				Orientation = Orientation.Vertical
			};
			LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(-1, -1);
			// These margins are raw values and are not passed through Ios, as DZN's are.
			layoutParams.SetMargins(10, 10, 10, 10);
            ((View)contentLayout).LayoutParameters = layoutParams;

			if (!string.IsNullOrEmpty(LockImageUrl))
			{
				lockImage = new DWImageView(Context);
				lockImage.SetAdjustViewBounds(true);
				lockImage.ImageScaleType = DWImageView.DWScaleType.iPhoneTrueSize;
				lockImage.ImageUrl = LockImageUrl;
				layoutParams = new LinearLayout.LayoutParams(-1, -2);
				layoutParams.SetMargins(10, 10, 10, 10);
				layoutParams.Gravity = GravityFlags.CenterHorizontal;
				((View)lockImage).LayoutParameters = layoutParams;
				((ViewGroup)contentLayout).AddView(lockImage);
			}

			if (!string.IsNullOrEmpty(LockMessage))
			{
				messageWebView = new DWWebView(Context, ApplicationItem.OT);
                messageWebView.HtmlTemplate = OJK.N(15252);
				messageWebView.LoadHtml(LockMessage, false);
				layoutParams = new LinearLayout.LayoutParams(-1, -2);
				layoutParams.SetMargins(10, 10, 10, 10);
				layoutParams.Gravity = GravityFlags.CenterHorizontal;
				((View)messageWebView).LayoutParameters = layoutParams;
				((ViewGroup)contentLayout).AddView(messageWebView);
			}

			Type type = GetLockViewType();
			if (type != null)
			{
				// Only a constructor taking exactly (MTN, XZN) is used. If a type has none, no
				// lock view is added and nothing reports it.
				ConstructorInfo constructor = type.GetConstructor(new Type[2]
				{
					typeof(MTN),
					typeof(XZN)
				});
				if (constructor != null)
				{
                    lockView = (IZN)constructor.Invoke(new object[2]
					{
						ApplicationItem.ContentLock, 
						this
					});
					// For example, a QR-code lock maps to JZN, which is in the list and gets full
					// height; a password lock maps to TZN and wraps its content.
					if (Array.IndexOf(fullHeightLockTypes, type) >= 0)
					{
						layoutParams = new LinearLayout.LayoutParams(-1, -1);
					}
					else
					{
						layoutParams = new LinearLayout.LayoutParams(-1, -2);
					}
					layoutParams.Gravity = GravityFlags.CenterHorizontal;
                    ((View)lockView).LayoutParameters = layoutParams;
					((ViewGroup)contentLayout).AddView((View)lockView, layoutParams);
				}
			}
			((ViewGroup)scrollView).AddView(contentLayout);
			((ViewGroup)(rootview as LinearLayout)).AddView(scrollView);
		}

		public override void OnShow()
		{
			base.OnShow();
			// V is called only when the lock view is a JZN, and again on every show.
			messageWebView.NotDestroyed(delegate(DWWebView webView)
			{
				webView.Resume();
			});
			(lockView as JZN)?.V();
		}

		public override void OnHide()
		{
			base.OnHide();
			messageWebView.NotDestroyed(delegate(DWWebView webView)
			{
				webView.Pause();
			});
		}

		public override void OnDestroyView()
		{
			if (lockView != null)
            {
                // U is called on whichever lock view was built, before the base view is destroyed.
                lockView.U();
			}
			if (ApplicationItem.ContentLock != null)
			{
				ApplicationItem.ContentLock.DidUnlock -= OnContentLockChanged;
			}
			base.OnDestroyView();
		}

		private void OnContentLockChanged(object sender, EventArgs e)
		{
            // Acts only when the screen is visible and the lock now reports unlocked; other
            // DidUnlock events are ignored.
            if (IsShown && !ApplicationItem.ContentLock.IsLocked)
            {
                GPL parent = ApplicationItem.Parent;
                if (parent != null)
                {
                    // Siblings are matched by comparing their lock with this item's lock using ==.
                    IEnumerable<GPL> enumerable = ((IEnumerable<GPL>)parent.Children).Where(SharesContentLock);
                    Pelvedor.IENumerableExtensions.ForEach(enumerable, delegate (GPL child)
                    {
                        VZ.N(child, true);
                    });
                }

                // Popping and then displaying the same item replaces the locked screen.
                UIManager.Pop(ApplicationItem);
                UIManager.Display(ApplicationItem, true, true);
            }
		}

		public string LockMessage => ApplicationItem.ContentLock[OJK.N(95162)];

		public string LockImageUrl => ApplicationItem.ContentLock[OJK.N(253424)];

		private Type GetLockViewType()
		{
			// Lock types not listed return null, so only the image and the message are shown.
			switch (ApplicationItem.ContentLock.LockType)
			{
			case MJ.ContentLockType.Password:
				return typeof(TZN);
			case MJ.ContentLockType.GpsLocation:
				return typeof(FZN);
			case MJ.ContentLockType.QRCode:
				return typeof(JZN);
			case MJ.ContentLockType.PinCode:
				return typeof(AZN);
			case MJ.ContentLockType.AuthorizationLevel:
				return typeof(JQL);
			case MJ.ContentLockType.UserGroups:
				return typeof(XQL);
			default:
				return null;
			}
		}

		private bool SharesContentLock(GPL item)
		{
			return item.ContentLock == ApplicationItem.ContentLock;
		}

    }
}
