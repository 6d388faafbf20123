/*
 * Fragment that presents an item's content lock. WNA builds a scroll view holding an optional
 * image, an optional HTML description and a lock widget chosen from the lock type. It also
 * subscribes to the lock's G event, and OnDestroyView removes that handler. When the event fires
 * while the fragment is shown and cg_ is false, every sibling sharing the same lock is passed to
 * WNJ.N, and the item goes to YI.XJ and YI.RJ. XAA and RAA forward to the description web view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;

//This fragment provides the functionality of unlocking the hidden content locked by a variety of options
namespace A
{
	[RXJ("48D93897-7781-4220-A10A-C75B8915673D")]
	internal sealed class STJ : LG
	{
	    private LinearLayout _contentLayout;
	    private DWImageView _image;
        private DWWebView _webView;

	    private CTJ _lockWidget;
		/// <summary>
		/// Lock widget types listed here get full height (-1); all other widget types wrap their
		/// content (-2).
		/// </summary>
		private readonly Type[] _fullHeightWidgetTypes = new [] {typeof(ZTJ), typeof(FTJ)};

		public STJ() : base(2130903095, 2131427447)
		{
			
		}

		public STJ(IntPtr javareference, JniHandleOwnership transfer) : base(javareference, transfer)
		{
			
		}

		protected override void WNA()
		{
			base.WNA();

			// Without a content lock, no view is built and no handler is attached; the item is
			// passed to YI.XJ and setup stops.
			var contentLock = ApplicationItem.ContentLock;
            if (contentLock == null)
		    {
		        YI.XJ(ApplicationItem);
				return;
			}

			// Subscribed here and removed in OnDestroyView, so the two must stay paired or the
			// handler outlives the view.
			contentLock.G += OnContentLockCompleted;

			// FillViewport stretches the child to the scroll view's height when the content is
			// shorter, which lets full-height lock widgets fill the screen.
			var scrollView = new ScrollView(base.HHA)
			{
				LayoutParameters = new Android.Views.ViewGroup.LayoutParams(-1, -1),
				FillViewport = true
			};

			_contentLayout = new LinearLayout(base.HHA)
			{
			    LayoutParameters = new LinearLayout.LayoutParams(-1, -1)
			    {
			        LeftMargin = 10,
			        TopMargin = 10,
			        RightMargin = 10,
			        BottomMargin = 10
			    },
			    Orientation = Orientation.Vertical
			};

			// Image and description are each optional: an empty or missing value skips that view,
			// so the lock widget may be the only child.
			if (!System.String.IsNullOrEmpty(LockImageUrl))
			{
			    _image = new DWImageView(base.HHA)
			    {
			        LayoutParameters = new LinearLayout.LayoutParams(-1, -2)
			        {
			            LeftMargin = 10,
			            TopMargin = 10,
			            RightMargin = 10,
			            BottomMargin = 10,
			            Gravity = Android.Views.GravityFlags.CenterHorizontal
			        }
			    };

                _image.SetAdjustViewBounds(true);
                _image.ImageScaleType = DWImageView.IZ.O;
                _image.ImageUrl = LockImageUrl;
                _contentLayout.AddView(_image);
			}

			if (!System.String.IsNullOrEmpty(LockDescription))
			{
			    _webView = new DWWebView(base.HHA, ApplicationItem.Style)
			    {
			        HHA = BIN.N(82856),
			        LayoutParameters = new LinearLayout.LayoutParams(-1, -2)
			        {
			            LeftMargin = 10,
			            TopMargin = 10,
			            RightMargin = 10,
			            BottomMargin = 10,
			            Gravity = Android.Views.GravityFlags.CenterHorizontal
			        },
			    };

                _webView.HHA(LockDescription, false);
				_contentLayout.AddView(_webView);
			}

			var contentLockType = GetContentLockFragmentType();
			if (contentLockType != null)
			{
				// Each widget type needs a constructor taking (KJA, STJ), as DTJ's does; a type
				// without one is skipped and no lock widget is added.
				var constructor = contentLockType.GetConstructor(new[] {typeof(KJA), typeof(STJ)});
                if (constructor != null)
			    {
			        _lockWidget = (CTJ)constructor.Invoke(new object[] { ApplicationItem.ContentLock, this });

                    // Example: for ZTJ, IndexOf returns 0, and for FTJ it returns 1, so the widget
                    // gets MatchParent height; for VTJ it returns -1 and the widget wraps its
                    // content.
                    var layoutParameters = Array.IndexOf(_fullHeightWidgetTypes, contentLockType) >= 0
			            ? new LinearLayout.LayoutParams(-1, -1)
                        : new LinearLayout.LayoutParams(-1, -2);
                    layoutParameters.Gravity = Android.Views.GravityFlags.CenterHorizontal;
                    _lockWidget.LayoutParameters = layoutParameters;

			        _contentLayout.AddView(_lockWidget, layoutParameters);
                }
			}


			scrollView.AddView(_contentLayout);
		    ((LinearLayout)AW).AddView(scrollView);
		}

        public override void XAA()
        {
			base.XAA();

			// Paired with RAA: XAA forwards VHA to the description view, and RAA forwards FHA.
			_webView.NotDestroyed(webView => webView.VHA());
        }

		public override void RAA()
		{
			base.RAA();

			_webView.NotDestroyed(webView => webView.FHA());
		}

	    public override void OnDestroyView()
	    {
	        // Lets the lock widget run its own teardown through X; the reference is null when no
	        // type matched or no constructor was found.
	        var widget = _lockWidget;
            widget?.X();

            if (ApplicationItem.ContentLock != null)
            {
                ApplicationItem.ContentLock.G -= OnContentLockCompleted;
            }

	        base.OnDestroyView();
	    }

        private void OnContentLockCompleted(object sender, System.EventArgs e)
        {
            // Acts only while the fragment is shown, and only when the lock's cg_ flag is false at
            // the time of the event.
            if (IsShown && !ApplicationItem.ContentLock.cg_)
            {
                var parent = ApplicationItem.Parent;
                if (parent != null)
                {
                    // Siblings are matched by the same lock reference, so every item under the
                    // parent guarded by this lock goes to WNJ.N, not just this one.
                    IEnumerable<BPA> children = parent.Children.Where(i => i.ContentLock == ApplicationItem.ContentLock);
                    UMA.J(children, i => WNJ.N(i, true));
                }

                YI.XJ(ApplicationItem);
                YI.RJ(ApplicationItem, true, true);
            }
        }

	    /// <summary>
	    /// Both properties read string entries from the lock by key; an empty result leaves the
	    /// matching view out in WNA.
	    /// </summary>
	    public string LockDescription => ApplicationItem.ContentLock[BIN.N(189483)];
	    public string LockImageUrl => ApplicationItem.ContentLock[BIN.N(195895)];

        private System.Type GetContentLockFragmentType()
		{
			// Maps the lock type to a widget class; any type not listed returns null, and WNA then
			// adds no lock widget.
			switch (ApplicationItem.ContentLock.V)
			{

				case A.JK.ContentLockType.Password:
					return typeof(VTJ);
				case A.JK.ContentLockType.GpsLocation:
					return typeof(FTJ);
				case A.JK.ContentLockType.QRCode:
					return typeof(ZTJ);
				case A.JK.ContentLockType.PinCode:
					return typeof(BTJ);
				case A.JK.ContentLockType.AuthorizationLevel:
			        return typeof(HTJ);
                case A.JK.ContentLockType.UserGroups:
			        return typeof(DTJ);
				default:
					return null;
			}
		}
	}
}
