/*
 * Shows one CMSListContent item (YKT) in a scrollable panel. On widget start AddContentElem builds
 * the content element from a resource id on ApplicationItem and adds a row with two buttons;
 * SynchronizeUI then feeds the item's description to that element and sets the first button's
 * visibility. SCT reruns SynchronizeUI after replacing ApplicationItem. APT, DPT and PPT expose
 * the item, the item as a read-only list, and a sibling item carrying a chosen entry's Id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Services;
using MitaDex;

namespace A
{
	internal sealed class CFJ : PN, MJJ, LE
	{
		#region Private Storage
		/// <summary>
		/// Control used for the 'Content' property of this panel control.
		/// </summary>
		private CDT ContentElement;

		/// <summary>
		/// Created hidden; SynchronizeUI shows it only when the item has a Url or a non-empty
		/// fallback value.
		/// </summary>
		private DWButton lastEpisodeButton;

		/// <summary>
		/// Visibility is set once, at creation, from a boolean stored under the same key used for
		/// its label lookup.
		/// </summary>
		private DWButton shareButton;

		/// <summary>
		/// Set when the resource id contains a certain substring, ignoring case; nothing resets it.
		/// </summary>
		private bool stripLeadingImage;

		private ReadOnlyCollection<CMSListContent> playlistItems;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="CFJ"/> class.
		/// </summary>
		public CFJ()
			: base(2130903131, 2131427447)
		{
		}


		/// <summary>
		/// Constructor interface. Needed for the Android runtime in order to create an .NET wrapper around the Java/Dalvik object instance.
		/// </summary>
		/// <param name="handle">Handle of the Java object instance.</param>
		/// <param name="transfer">Type of JNI handle transfer.</param>
		public CFJ(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}
        #region Override of standard functions

		[BWJ(2131427476)]
        protected DWScrollView ScrollView
		{
			get;
			set;
		}

        [BWJ(2131427450)]
        protected LinearLayout ContentView
		{
			get;
			set;
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
		}

		internal override bool IsSharingEnabled
		{
			get
			{
				return false;
			}
		}
		protected override void OnWidgetStart()
		{
			// Order matters: SynchronizeUI returns at once while ContentElement is null, and the
			// buttons it touches exist only after AddContentElem.
			AddContentElem();
            SynchronizeUI();
			base.OnWidgetStart();
		}

		/// <summary>
		/// With an empty resource id nothing is built, ContentElement and both buttons stay null,
		/// and SynchronizeUI's guard keeps later refreshes away from the buttons.
		/// </summary>
		private void AddContentElem()
		{
			string resourceId = this.ApplicationItem[BWU.J(204409)];
			if (!string.IsNullOrEmpty(resourceId))
			{
				if (resourceId.IndexOf(BWU.J(204446), StringComparison.OrdinalIgnoreCase) >= 0)
				{
					this.stripLeadingImage = true;
				}

				KCT resource = CDT.ZJ(resourceId);
				this.ContentElement = BA.TJ(resource, this.Context, (View)this.ContentView, this.ApplicationItem.DP, this);
				LinearLayout hostView = new Android.Widget.LinearLayout(this.Context);

				hostView.Orientation = Android.Widget.Orientation.Horizontal;
                hostView.SetHorizontalGravity(GravityFlags.Left);
				// Row: full width, 5dp side margins, 10dp bottom; both buttons share one
				// cellParams instance with 5dp side margins.
				LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
				layoutParams.LeftMargin = 5.Dip();
				layoutParams.TopMargin = 0;
				layoutParams.RightMargin = 5.Dip();
				layoutParams.BottomMargin = 10.Dip();
				hostView.LayoutParameters = layoutParams;
                LinearLayout.LayoutParams cellParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                cellParams.LeftMargin = 5.Dip();
                cellParams.TopMargin = 0;
                cellParams.RightMargin = 5.Dip();
                cellParams.BottomMargin = 0;

				this.lastEpisodeButton = new DWButton(this.Context, this.ApplicationItem.DP);
				this.lastEpisodeButton.LayoutParameters = cellParams;
                this.lastEpisodeButton.SetPadding(8.Dip(), 0, 8.Dip(), 0);
                this.lastEpisodeButton.abh(IZT.U[BWU.J(120854)], false);
				this.lastEpisodeButton.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
				this.lastEpisodeButton.Visibility = Android.Views.ViewStates.Gone;
                this.lastEpisodeButton.QI += new EventHandler(this.OnLastEpisodeButtonClick);
				hostView.AddView(this.lastEpisodeButton);

                this.shareButton = new DWButton(this.Context, this.ApplicationItem.DP);
				this.shareButton.SetPadding(8.Dip(), 0, 8.Dip(), 0);
				this.shareButton.LayoutParameters = cellParams;
                this.shareButton.abh(IZT.U[BWU.J(104693)], false);
                this.shareButton.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
				this.shareButton.Visibility = Global.DBBool(this[BWU.J(104693)]) ? ViewStates.Visible : ViewStates.Gone;
                this.shareButton.QI += new EventHandler(this.OnShareButtonClick);
				hostView.AddView(this.shareButton);

				this.ContentView.AddView(hostView);
			}
		}

		private void SynchronizeUI()
		{
			if (this.ContentElement == null || this.YKT == null)
				return;

			this.ScrollView.FullScroll(FocusSearchDirection.Up);
			// Example: an empty Url and a null or empty fallback give Gone; either one non-empty
			// gives Visible. The fallback is read with 'as string', so a non-string value counts
			// as empty.
			this.lastEpisodeButton.Visibility = (string.IsNullOrEmpty(this.YKT.Url) && string.IsNullOrEmpty(this.YKT[BWU.J(111885)] as string)) ? ViewStates.Gone : ViewStates.Visible;
			if (this.stripLeadingImage)
			{
				// Only the first URL found is compared with ImageId, ignoring case; an empty list
				// gives an empty firstImage and nothing is removed.
				List<string> imageUrls = UDU.awe(this.YKT.Description);
				string firstImage = imageUrls.FirstOrDefault() ?? string.Empty;
				if (!string.IsNullOrEmpty(firstImage) && firstImage.Equals(this.YKT.ImageId, StringComparison.OrdinalIgnoreCase))
				{
					this.YKT.Description = UDU.G(this.YKT.Description, firstImage);
				}
			}
			// The processed text is written back onto YKT, so each later call processes it again.
			this.YKT.Description = UDU.J(this.YKT.Description);
			this.ContentElement.WJ(this.YKT, false);
		}

		/// <summary>
		/// The content element is disposed and nulled first, so a later SynchronizeUI stops at its
		/// guard.
		/// </summary>
		public override void OnDestroyView()
		{
			if (this.ContentElement != null)
            {
                this.ContentElement.Dispose();
				this.ContentElement = null;
            }

			if (this.ScrollView != null)
			{
				this.ScrollView.Y();
				this.ScrollView = null;
			}

			base.OnDestroyView();
		}
		#endregion
        #region Current item

        public object APT
		{
			get
			{
				return this.YKT;
			}
        }
        #endregion

        #region Playlist

        /// <summary>
        /// The cast throws InvalidCastException if YKT is not an IList&lt;CMSListContent&gt;; the
        /// wrapper, built once and reused, does not copy the list.
        /// </summary>
        public System.Collections.IList DPT
		{
			get
			{
				if (this.playlistItems == null)
				{
					this.playlistItems = new ReadOnlyCollection<CMSListContent>((IList<CMSListContent>)this.YKT);
				}
				return this.playlistItems;
			}
        }

        /// <summary>
        /// The argument key uses the same format string as DFJ.PrepareDetailItem, filled with
        /// YKT.Name. If currentObject is not a CMSListContent, the 'as' cast gives null and reading
        /// Id throws NullReferenceException.
        /// </summary>
        public XGT PPT(object currentObject)
        {
			XGT playlist = this.ApplicationItem.CreateSibling();

            string key = string.Format(BWU.J(104044), this.YKT.Name);
            playlist.Arguments[key] = (currentObject as CMSListContent).Id;

			return playlist;
        }

		/// <summary>
		/// Null is ignored; otherwise the view is resynchronized through
		/// OnPanelApplicationItemChanged.
		/// </summary>
		public void SCT(XGT value)
		{
			if (value != null)
			{
				this.ApplicationItem = value;
				this.OnPanelApplicationItemChanged();
			}
		}

		#endregion

		protected void OnPanelApplicationItemChanged()
		{
			this.SynchronizeUI();
		}

        private void OnLastEpisodeButtonClick(object sender, EventArgs e)
        {
			// Reuses an existing child of type WebViewActivity if there is one; otherwise a new one is
			// created.
			XGT theItem = this.ApplicationItem.Children.FirstOrDefault(t => t.ControllerType == typeof(global::Pelvedor.WebViewActivity));
            if (theItem == null)
            {
            	theItem = MRT.WJ.CP(string.Empty, typeof(global::Pelvedor.WebViewActivity), true, null, new KeyValuePair<string, string>[0]);
            }
			// Url wins when non-empty; otherwise the fallback value, possibly null, is stored.
			theItem[BWU.J(93238)] = string.IsNullOrEmpty(this.YKT.Url) ? this.YKT[BWU.J(111885)] as string : this.YKT.Url;
            base.YKT(theItem);
        }

        private void OnShareButtonClick(object sender, EventArgs e)
        {
            IShareService shareService = Pelvedor.IoC.ServiceLocator.Default.Resolve<IShareService>();
            shareService.Share(this.YKT.Name + System.Environment.NewLine, this.YKT.ImageId, this.YKT.Url);
        }
    }
}
