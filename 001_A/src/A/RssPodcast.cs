/*
 * Shows one content item, YIN, in a scroll view whose body is built from a definition loaded from
 * a URL argument. OnWidgetStart first builds the body and a row of buttons, then binds YIN.
 * SetupSource does nothing until _mediaPlayer exists, so that order matters. BLN swaps in a new
 * application item and rebinds. WLN and RLN expose YIN as a read-only list and create sibling
 * items that carry a chosen item's Id. The two buttons either open the item's link in a DTL child
 * or pass it to the share service.
 */
using System.Linq;
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Pelvedor;
using static Android.Views.ViewGroup;
using Android.Util;
using A;
using System.Collections.ObjectModel;
using System.Collections;

namespace A
{
    sealed class RssPodcast : OO, UWL, HWL
    {
        /// <summary>
        /// Set only when a URL argument was present; a null value makes SetupSource return without
        /// binding, and OnDestroyView disposes it and resets it to null.
        /// </summary>
        private BML _mediaPlayer;
        private DWButton _btnOpenExternal;
        private DWButton _btnShare;
        /// <summary>
        /// True when the URL argument contains the marker string, ignoring case; SetupSource then
        /// extracts an id from the description.
        /// </summary>
        private bool _isFacebook;

        /// <summary>
        /// Created on the first WLN read and reused afterwards.
        /// </summary>
        private System.Collections.IList _items;

        public RssPodcast() : base(2130903131, 2131493001)
        {

        }

        public RssPodcast(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {

        }

        [Pelvedor.UI.AMLayoutID(2131493030)]
        protected DWScrollView ScrollView { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493004)]
        protected LinearLayout ContentView { get; set; }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
        }

        internal override bool GNN
        {
            get
            {
                return false;
            }
        }

        protected override void OnWidgetStart()
        {
            // Must run before SetupSource, which needs the view and the buttons created here.
            SetupViewMetaDataComponents();
            SetupSource();

            base.OnWidgetStart();
        }

        private void SetupViewMetaDataComponents()
        {
            // A missing or empty URL leaves the body, _mediaPlayer and both buttons uncreated.
            var url = this.ApplicationItem[OJK.N(67991)] as string;

            if (!string.IsNullOrEmpty(url))
            {
                if (url.IndexOf(OJK.N(68028), StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    _isFacebook = true;
                }

                // Grab Website Content
                var metaData = BML.LoadDefinition(url);

                _mediaPlayer = HI.BuildView(metaData, Context, ContentView, this.ApplicationItem.OT, this);

                SetupOpenExternalComponent();
            }
        }

        private void SetupOpenExternalComponent()
        {
            LinearLayout linButtonGroup = new LinearLayout(Context);
            linButtonGroup.Orientation = Orientation.Horizontal;
            linButtonGroup.SetHorizontalGravity(GravityFlags.Left);

            // The row spans the full width with 5dp side margins and a 10dp bottom margin.
            linButtonGroup.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
            {
                LeftMargin = AndroidExtensions.Dip(5, null),
                TopMargin = 0,
                RightMargin = AndroidExtensions.Dip(5, null),
                BottomMargin = AndroidExtensions.Dip(10, null)
            };

            // A single LayoutParams instance is shared by both buttons: wrap-content size with 5dp
            // side margins.
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent)
            {
                LeftMargin = AndroidExtensions.Dip(5, null),
                TopMargin = 0,
                RightMargin = AndroidExtensions.Dip(5, null),
                BottomMargin = 0
            };

            _btnOpenExternal = new DWButton(Context, ApplicationItem.OT)
            {
                LayoutParameters = layoutParams
            };
            _btnOpenExternal.SetPadding(AndroidExtensions.Dip(8, null), 0, AndroidExtensions.Dip(8, null), 0);

            AndroidExtensions.ajh(_btnOpenExternal, AK.J[OJK.N(66589)], false);
            _btnOpenExternal.SetTextSize(ComplexUnitType.Dip, 14);
            // Hidden here; SetupSource shows it once it knows the item has a link.
            _btnOpenExternal.Visibility = ViewStates.Gone;
            _btnOpenExternal.KHL += new EventHandler(btnOpenExternal_Click);

            linButtonGroup.AddView(_btnOpenExternal);

            _btnShare = new DWButton(Context, ApplicationItem.OT)
            {
                LayoutParameters = layoutParams
            };
            _btnShare.SetPadding(AndroidExtensions.Dip(8, null), 0, AndroidExtensions.Dip(8, null), 0);

            AndroidExtensions.ajh(_btnShare, AK.J[OJK.N(25037)], false);
            _btnShare.SetTextSize(ComplexUnitType.Dip, 14);
            // Shown only when the BN.W check on this setting returns true.
            _btnShare.Visibility = BN.W(this[OJK.N(25037)]) ? ViewStates.Visible : ViewStates.Gone;
            _btnShare.KHL += new EventHandler(btnShare_Click);

            linButtonGroup.AddView(_btnShare);

            ContentView.AddView(linButtonGroup);
        }

        public override void OnDestroyView()
        {
            if (this._mediaPlayer != null)
            {
                this._mediaPlayer.Dispose();
                // Reset to null so a later SetupSource call returns early instead of touching the
                // disposed view.
                this._mediaPlayer = null;
            }

            if (ScrollView != null)
            {
                // Destroy the layout
                AndroidExtensions.C(ScrollView);
                ScrollView = null;
            }

            base.OnDestroyView();
        }

        public object CLN { get { return YIN; } }

        public System.Collections.IList WLN
        {
            get
            {
                if (_items == null)
                {
                    // The cast requires YIN to implement IList<CMSListContent>; otherwise it
                    // throws InvalidCastException.
                    _items = new ReadOnlyCollection<CMSListContent>((IList<CMSListContent>)YIN);
                }

                return _items;
            }
        }

        public GPL RLN(object item)
        {
            GPL newApplicationItem = ApplicationItem.CreateSibling();

            // The argument key is built from YIN.Name, so siblings created from the same list
            // share the same key.
            string key = String.Format(OJK.N(44467), YIN.Name);

            // Set the ID
            newApplicationItem.Arguments[key] = (item as CMSListContent).Id;

            return newApplicationItem;
        }

        public void BLN(GPL applicationItem)
        {
            // A null item is ignored and the current item stays bound.
            if (applicationItem != null)
            {
                this.ApplicationItem = applicationItem;
                this.RefreshData();
            }
        }

        protected void RefreshData()
        {
            SetupSource();
        }

        private void SetupSource()
        {
            if (this._mediaPlayer == null || YIN == null)
            {
                return;
            }

            // Scrolls back to the top so a newly bound item starts at its beginning.
            var scrolled = ScrollView.FullScroll(FocusSearchDirection.Up);

            // Visible when either the Url or the fallback argument is non-empty; for example, an
            // empty Url with the fallback set still shows the button, and a click then opens the
            // fallback.
            _btnOpenExternal.Visibility = string.IsNullOrEmpty(YIN.Url) && string.IsNullOrEmpty(YIN[OJK.N(30024)] as string) ? ViewStates.Gone : ViewStates.Visible;

            if (_isFacebook)
            {
                // Takes the first value FQN.arh returns for the description, or an empty string
                // when there is none.
                var videoId = FQN.arh(YIN.Description).FirstOrDefault() ?? string.Empty;

                if (!string.IsNullOrEmpty(videoId))
                {
                    // The description is only rewritten with FQN.Q when that id equals ImageId,
                    // ignoring case.
                    if (videoId.Equals(YIN.ImageId, StringComparison.OrdinalIgnoreCase))
                    {
                        YIN.Description = FQN.Q(YIN.Description, videoId);
                    }
                }
            }

            // Runs for every item before binding, including after the step above.
            YIN.Description = FQN.N(YIN.Description);

            _mediaPlayer.DataBind(YIN, false);
        }

        private void btnOpenExternal_Click(object sender, EventArgs e)
        {
            // Reuses an existing DTL child of this item, or creates a new one through UBL.IL.BT.
            var entry = ApplicationItem.Children.FirstOrDefault(x => x.ControllerType == typeof(DTL)) ?? UBL.IL.BT(string.Empty, typeof(DTL), true, null);

            // Url takes priority; the fallback argument is used only when Url is empty.
            entry[OJK.N(20424)] = string.IsNullOrEmpty(YIN.Url) ? YIN[OJK.N(30024)] as string : YIN.Url;

            YIN(entry);
        }

        private void btnShare_Click(object sender, EventArgs e)
        {
            // The shared text is the item name followed by a newline, together with ImageId and
            // Url.
            global::Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IShareService>().Share(YIN.Name + System.Environment.NewLine, YIN.ImageId, YIN.Url);
        }
    }
}
