/*
 * Android fragments for a loyalty rewards feature: a filtered, sorted rewards list, a card screen
 * for one reward, a QR screen and an info screen. LoyaltyRewardsFragment keeps only currently
 * available rewards and opens LoyaltyCardFragment for a tapped item. It passes the whole list and
 * the chosen item as page arguments, and the card reads them back by the same keys. In staff mode
 * the card loads the campaign and the customer's account on thread-pool threads, and its deduct
 * button redeems the reward. Otherwise the redeem button opens LoyaltyCardQrFragment, which
 * encodes the user id and content id into a QR bitmap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Android.OS;
using Android.Views;
using Android.Graphics;
using Pelvedor;
using Pelvedor.DataModel;

using ZXing;

namespace A
{
    /// <summary>
    /// Card screen for one reward, reading its list, selection, customer and campaign from
    /// ApplicationItem arguments; the staff and customer paths show different buttons and data.
    /// </summary>
    [Pelvedor.UI.AMRootID(2131493001)]
	[Pelvedor.UI.AMLayout(2130903076)]
	internal sealed class LoyaltyCardFragment : OO, UWL, HWL
	{
		
		/// <summary>
		/// Built once per type by formatting the shared list-item template into another template,
		/// so the card and the list cells share one item layout.
		/// </summary>
		private static readonly string CardTemplate = string.Format (OJK.N (248939), LoyaltyRewardsFragment.ItemTemplate);

		public LoyaltyCardFragment ()
		{
			// Only this constructor resolves the services, and CurrentUser, IsStaffMode and the
			// loyalty calls all read them.
			InitializeServices ();
		} 
		
		public LoyaltyCardFragment (nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		#region UI Bindings
		private Android.Widget.TextView nameView;
		[Pelvedor.UI.AMLayoutID(2131493031)]
		protected Android.Widget.TextView tvName {
			get {
				return nameView;
			}
			
			set {
				nameView = value;
			}
		}

		private Android.Widget.TextView emailView;
		[Pelvedor.UI.AMLayoutID(2131493032)]
		protected Android.Widget.TextView tvEmail {
			get {
				return emailView;
			}
			
			set {
				emailView = value;
			}
		}

		private Android.Widget.TextView valueView;
		[Pelvedor.UI.AMLayoutID(2131493033)]
		protected Android.Widget.TextView tvValue {
			get {
				return valueView;
			}
			
			set {
				valueView = value;
			}
		}

		private Android.Widget.LinearLayout contentLayout;
		[Pelvedor.UI.AMLayoutID(2131493004)]
		protected Android.Widget.LinearLayout linContent {
			get {
				return contentLayout;
			}
			
			set {
				contentLayout = value;
			}
		}

		private DWButton deductButton;
		[Pelvedor.UI.AMLayoutID(2131493034)]
		protected DWButton btnDeduct {
			get {
				return deductButton;
			}
			
			set {
				deductButton = value;
			}
		}

		private DWButton redeemButton;
		[Pelvedor.UI.AMLayoutID(2131493035)]
		protected DWButton btnRedeem {
			get {
				return redeemButton;
			}
			
			set {
				redeemButton = value;
			}
		}

		private Android.Widget.ScrollView contentScrollView;
		[Pelvedor.UI.AMLayoutID(2131493030)]
		protected Android.Widget.ScrollView scrlContent {
			get {
				return contentScrollView;
			}
			
			set {
				contentScrollView = value;
			}
		}
		#endregion
		public override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
 			// In staff mode with a customer, the account labels get placeholders first so they
 			// show until the background fetch calls ShowAccountInfo. The campaign lookup and
 			// account fetch both run on thread-pool threads, so BuildCardView may run before
 			// SelectedContent is known.
 			base.OnCreate (savedInstanceState);

 			if (IsStaffMode) {
 				if (CustomerId != Guid.Empty) {
 					ResetAccountView ();
	 				InitializeCampaign ();
	 				LoadAccountInfo ();
 				}
 			}
 			BuildCardView ();

 			// Forced, so the card is bound and the deduct button updated even when NB is false.
 			Refresh (true);
		}

		protected override void ActivityDidWire ()
		{
			base.ActivityDidWire ();

 			// Handlers are attached here and never detached in this class, so a second wiring
 			// would run each click handler twice.
 			btnRedeem.Text = AK.J [OJK.N (248232)];
			btnRedeem.KHL += OnRedeemClicked;

			btnDeduct.Text = AK.J [OJK.N (74575)];
			btnDeduct.KHL += OnDeductClicked;

		}

		protected void RefreshView ()
 		{
 			Refresh (false);
		}

		/// <summary>
		/// Refresh this instance.
		/// </summary>
		protected void Refresh (bool force = false)
 		{
 			// When cardView is null, this tries to build it and then goes through RefreshView,
 			// i.e. Refresh(false), which rebinds only if NB is true.
 			if (NB || force) {
	 			if (null != cardView) {
	 				cardView.DataBind (SelectedContent, false);
	 			} else {
					BuildCardView ();

	 				if (null != cardView) {
	 					RefreshView ();
	 				}
	 			}

	 			if (null != btnDeduct) {
	 				BX.IL (UpdateDeductButton);
	 			}
	 		}
 		}

 		private void ResetAccountView ()
 		{
 			tvName.Text = OJK.N (54891);
 			tvName.Visibility = ViewStates.Visible;

 			tvEmail.Text = OJK.N (54891);
 			tvEmail.Visibility = ViewStates.Visible;

 			// Shows the formatted value for an account value of 0 until the real value arrives.
 			tvValue.Text = GSL.Q (0, AK.J [OJK.N (248245)], AK.J [OJK.N (243022)]);
 			tvValue.Visibility = ViewStates.Visible;
 		}

 		/// <summary>
		/// Builds the card view.
		/// </summary>
		private void BuildCardView ()
 		{
 			string template = null;
 			if (IsStaffMode) {
 				if (CustomerId != Guid.Empty) {
 					if (null == SelectedContent) {
 						return;
 					}
 				}
 			} else {
 				// Customers always see the redeem button; staff see it only as the layout defines
 				// it.
 				btnRedeem.Visibility = ViewStates.Visible;
 			}

 			if (template == null) {
 				template = CardTemplate;
 			}

 			if (!string.IsNullOrEmpty (template)) {
 				// Creates a new view inside linContent, so each successful call adds another built
 				// card.
 				cardView = HI.BuildView(BML.LoadDefinition(template), Context, this.linContent, ApplicationItem.OT, this);
 				DWImageView backgroundImage = cardView.FindControl<DWImageView> (OJK.N (248256));
				// Either image may be absent from the template, so both lookups are null-checked
				// before setting a drawable.
				if (null != backgroundImage) {
					backgroundImage.TQN (QE.I (ApplicationItem.OT, 2130837687, (int)backgroundImage.YIN));
				}

				DWImageView overlayImage = cardView.FindControl<DWImageView> (OJK.N (248289));
				if (null != overlayImage) {
					overlayImage.TQN (DE.X (2130837686));
				}
			}

 			if (IsStaffMode) {
 				// Same rule as UpdateDeductButton: deducting needs both a selected campaign and a
 				// customer.
 				btnDeduct.Visibility = SelectedContent != null && CustomerId != Guid.Empty ? ViewStates.Visible : ViewStates.Gone;
 			}
 		}

		#region Event Handlers
 		private void OnDeductClicked (object sender, EventArgs e)
 		{
 			StartRedeem ();
 		}

 		private void OnRedeemClicked (object sender, EventArgs e)
 		{
			ShowQrCode ();
 		}


		#endregion

		#region Themeable Implementation
		public override void ApplyTheme ()
		{
			base.ApplyTheme ();

		    tvName.T (ApplicationItem.OT);
		    // Fixed sizes give a hierarchy of name 24, value 18 and email 15.
		    tvName.TextSize = 24;
		    tvName.SetTextColor (ApplicationItem.OT.TitleColor);

		    tvEmail.T (ApplicationItem.OT);
		    tvEmail.TextSize = 15;
		    tvEmail.SetTextColor (ApplicationItem.OT.TitleColor);

		    tvValue.T (ApplicationItem.OT, TypefaceStyle.Bold);
		    tvValue.TextSize = 18;
		    tvValue.SetTextColor (ApplicationItem.OT.BodyColor);
		}

		#endregion

		#region Implementation
		protected ApplicationUser CurrentUser {
 			get {
 				return userService.G.ApplicationUserInstance;
 			}
 		}

 		protected Guid CustomerId {
 			get {
				// Guid.Empty means no customer, which switches off the account fetch and hides the
				// deduct button.
				return CSL.Q<Guid> (ApplicationItem, OJK.N (243742), Guid.Empty);
 			}
 		}
 		#endregion
 		public GPL RLN (object item)
		{
			// Same argument key as SelectedContent, so the sibling page opens with item selected.
			GPL page = ApplicationItem.CreateSibling ();
			page.Arguments [OJK.N (248310)] = item;
			return page;
 		}

 		System.Collections.IList UWL.WLN {
			get {
				// Wrapped once and cached, so later changes to the list argument or to
				// ApplicationItem are not seen by this property.
				if (contentItems == null) {
					contentItems = new System.Collections.ObjectModel.ReadOnlyCollection<CMSListContent> (CSL.Q<List<CMSListContent>> (ApplicationItem, OJK.N (243545), new List<CMSListContent> ()));
				}
				return contentItems;
			}
		}

		#region IDataBindable implementation

 		private CMSListContent selectedContent;
 		private CMSListContent SelectedContent {
 			get {
 				// Reads the argument again on each access through UWL.CLN, so a value written by
 				// the setter is seen at once.
 				return ((UWL)(this)).CLN as CMSListContent;
 			}
 			set {
				ApplicationItem.Arguments [OJK.N (248310)] = value;
 			}
 		}

 		object UWL.CLN {
 			get {
				// Also caches the result in selectedContent, but reads go through the argument,
				// not that field.
				selectedContent = CSL.Q<CMSListContent> (ApplicationItem, OJK.N (248310), null);
 				return selectedContent;
 			}
 		}

 		public void BLN (GPL item)
		{
 			// Swaps the page whose arguments drive every lookup above, then rebinds.
 			ApplicationItem = item;
 			RefreshView ();
 		}

		System.Collections.ObjectModel.ReadOnlyCollection<CMSListContent> contentItems;

		BML cardView;

		#endregion

		#region Account
		protected bool IsStaffMode {
 			get {
				// The settings value defaults to 1 when unset, then goes through BN.aen.
				int level = BN.aen (accountSettings.G (OJK.N (243560), 1));

 				// Either source can grant staff mode: a user level of 10 with a setting of 25
 				// still gives true.
 				return CurrentUser.AuthorizationLevel >= 20 || level >= 20;
 			}
		}
		
		GPL qrPage;
		internal string CustomerFullName { get; set; }
		internal string CustomerEmail { get; set; }
		internal int CustomerAccountValue { get; set; }
		
		internal string PinData {
 			get {
 				// Empty in staff mode or when the user or content is missing; otherwise it uses
 				// the same format as LoyaltyCardQrFragment.PinData.
 				return CurrentUser == null || CurrentUser.Id == Guid.Empty || SelectedContent == null || IsStaffMode ? string.Empty : string.Format(OJK.N (248323), CurrentUser.Id, SelectedContent.Id);
 			}
 		}	

 		#endregion
 		void InitializeServices()
		{
			userService = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN> ();
			// Needs userService resolved first, because its id selects the settings instance.
			accountSettings = Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN> (userService.G.Id);
			loyaltyService = Pelvedor.IoC.ServiceLocator.Default.Resolve<OIL> ();
		}

		QIN userService;

		XMN accountSettings;

		OIL loyaltyService;

		/// <summary>
		/// Initializes the campaign.
		/// </summary>
		private void InitializeCampaign ()
		{
			// A missing campaign id or server id ends the lookup early with a YK.U message,
			// leaving SelectedContent and the card as they are.
			var campaignId = CSL.Q<Guid> (ApplicationItem, OJK.N (243793), Guid.Empty);
			if (campaignId == Guid.Empty) {
				// No campaign
				YK.U (OJK.N (248362));
				return;
			}
			if (!ApplicationItem.ServerId.HasValue) {
				YK.U (OJK.N (248401));
				return;
			}
			ThreadPool.QueueUserWorkItem (delegate {
 				// Runs off the calling thread; a null data set or missing table ends the lookup
 				// without any message.
 				var data = loyaltyService.GetCampaigns (ApplicationItem.ServerId.Value, 0);
 				if (null != data) {
 					if (data.Tables.Contains (OJK.N (263749))) {
 						using (var table = data.Tables [OJK.N (263749)]) {
							List<CMSListContent> campaigns = AN.D<CMSListContent> (table, OJK.N (124459));
 							if (campaigns != null) {
 								// FirstOrDefault leaves SelectedContent null when no campaign
 								// matches, and the refresh then hides the deduct button.
 								SelectedContent = campaigns.FirstOrDefault (delegate(CMSListContent campaign) {
 									return campaign.Id == campaignId;
 								});
 								BX.IL(delegate {
 									RefreshView();
 								});
 							}
 						}
 					}
 				}
 			});
 		}

 		/// <summary>
 		/// Starts redeeming the campaign.
 		/// </summary>
 		private void StartRedeem()
 		{
 			// Redeeming needs ApplicationItem.ServerId to have a value, because RedeemCampaign reads
 			// .Value without checking it.
 			if (!ApplicationItem.ServerId.HasValue) {
 				YK.U (OJK.N (248401));
 				return;
 			}
 			// The network call and its error handling run on a pool thread, so this handler
 			// returns at once.
 			ThreadPool.QueueUserWorkItem (RedeemCampaign);
 		}

        private void LoadAccountInfo()
		{
			ThreadPool.QueueUserWorkItem(FetchAccountInfo);
		}

        private void ShowQrCode()
		{
			if (!CurrentUser.OT(Pelvedor.Environment.AuthorizationLevel.Authorized))
            {
				// Unauthorized users get a two-button dialog; OnLoginDialogResult gets the pressed
				// index and continues only for index 1.
				Pelvedor.IoC.ServiceLocator.Default.Resolve<LXN>().J(AK.J[OJK.N(243155)], AK.J[OJK.N(248524)], new string[]{AK.J[OJK.N(72704)], AK.J[OJK.N(72709)]}, new System.Action<int>(OnLoginDialogResult), false);
                return;
            }
			OpenQrPage();
		}

        private void OpenQrPage()
		{
			// Created once and reused, so its title keeps the name of the first content shown;
			// only the id arguments are renewed on each call.
			if (qrPage == null)
			{
				qrPage = ApplicationItem.BT(SelectedContent.Name, typeof(LoyaltyCardQrFragment));
			}

			qrPage.Arguments[OJK.N (248631)] = CurrentUser.Id;
			qrPage.Arguments[OJK.N (243725)] = SelectedContent.Id;
			ShowChild(qrPage, true);
		}

		/// <summary>
		/// Alerts the specifed error.
		/// </summary>
		/// <param name="message">Message.</param>
        /// <param name="title">Title.</param>
        private void ShowError(string message, string title)
		{
            // Called from the thread-pool callbacks, so the display goes through BX.IL and not
            // straight to NS.Q.
            BX.IL(delegate {
				NS.Q(message, title);
            });
		}

		/// <summary>
		/// Accounts the refreshed.
		/// </summary>
		private void OnAccountRefreshed()
		{
            // FetchAccountInfo runs on a pool thread, so the label update goes through BX.IL.
            BX.IL(ShowAccountInfo);
		}


 		/// <summary>
 		/// Reveals the deductible UI.
 		/// </summary>
 		private void UpdateDeductButton()
 		{
			btnDeduct.Visibility = SelectedContent != null && CustomerId != Guid.Empty ? ViewStates.Visible : ViewStates.Gone;
 		}

		/// <summary>
		/// Redeems the campaign for the customer.
		/// </summary>
		private void RedeemCampaign (object state)
		{
            // A null data set or a missing result table counts as failure with a generic message.
            System.Data.DataSet data = loyaltyService.RedeemCampaign(ApplicationItem.ServerId.Value, SelectedContent.Id, CustomerId);

			if (null == data || !data.Tables.Contains (OJK.N (199173)))
            {
                ShowError(AK.J[OJK.N(248666)], AK.J[OJK.N(248721)]);
                return;
            }

            using (var table = data.Tables[OJK.N(199173)]){
                // A non-zero status column means failure, and another column of the same table
                // holds the message key for the error title.
                if (BN.aen(table.R(OJK.N (199416))) != 0)
                {
                    ShowError(AK.J[OJK.N (248666)],
                        AK.J[BN.aeo(table.R(OJK.N (219131)))]);
                    return;
                }

                // On success it navigates to the server page with the two flags as given.
                UIManager.NavigateTo(ApplicationItem.ServerId.Value, true, false);
            }
		}

		/// <summary>
		/// Loads the customer account details.
		/// </summary>
		private void FetchAccountInfo (object state)
		{
            System.Data.DataSet data = loyaltyService.GetUserAccountInfo(UBL.MitaDex.QN.Id, CustomerId);

			// A non-zero status shows the returned message and keeps the previous customer fields;
			// a missing table clears them and sets the value to -1 without calling
			// ShowAccountInfo, so the placeholders stay.
			if (null != data && data.Tables.Contains (OJK.N (199173)))
            {
                using (var table = data.Tables[OJK.N(199173)])
                {
                    if (BN.aen(table.R(OJK.N (199416))) == 0)
                    {
						CustomerFullName = BN.aeo (table.R (OJK.N (88753)));
						CustomerEmail = BN.aeo (table.R (OJK.N (34127)));
						CustomerAccountValue = BN.aen(table.R (OJK.N (95095)));
						OnAccountRefreshed ();
                        return;
                    }

                    ShowError(AK.J[OJK.N(248666)],
                        AK.J[BN.aeo(table.R(OJK.N (219131)))]);
                }
            }
            else
            {
			    ShowError(AK.J[OJK.N(248666)], AK.J[OJK.N(248834)]);
				CustomerFullName = string.Empty;
				CustomerEmail = string.Empty;
				CustomerAccountValue = -1;
			}

		}

        /// <summary>
        /// Opens the QR code after a successful login.
        /// </summary>
        private async void OnLoginDialogResult(int button)
        {
            // Only button index 1 goes on; any other index closes the dialog with no action.
            if (button != 1)
                return;

            // A second role check after the dialog, so the QR page opens only if the user is now
            // authorized.
            if (!await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(Pelvedor.Environment.AuthorizationLevel.Authorized, true, OJK.N (45108)))
                return;

            OpenQrPage();
		}

		/// <summary>
		/// Shows the customer account details.
		/// </summary>
		private void ShowAccountInfo ()
		{
            tvEmail.Text = CustomerEmail;
            tvName.Text = CustomerFullName;

			tvValue.Text = GSL.Q (
                CustomerAccountValue,
				AK.J [OJK.N (248245)],
				AK.J [OJK.N (243022)]);

			// A zero or negative balance, including -1 from a failed fetch if it ever got here,
			// disables deducting; this class never sets Enabled back to true.
			if (CustomerAccountValue <= 0) {
				if (null != btnDeduct) {
					btnDeduct.Enabled = false;
				}
			}
		}
    }

	/// <summary>
	/// QR Scan 'Alert'.
	/// </summary>
    internal sealed class LoyaltyCardQrFragment : OO
	{
		/// <summary>
		/// Layout and root ids go to the base constructor, not through attributes as on the other
		/// fragments.
		/// </summary>
		public LoyaltyCardQrFragment() : base(2130903169,2131493001)
		{
		}

		public LoyaltyCardQrFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		#region UI Bindings
		private DWScrollView scrollView;
		[Pelvedor.UI.AMLayoutID(2131493030)]
		protected DWScrollView ScrollView {
			get {
				return scrollView;
			}
			
			set {
				scrollView = value;
			}
		}
		#endregion
		protected override void OnWidgetStart()
		{
			// The view is built before the base start runs.
			BuildView ();
			base.OnWidgetStart();
		}

		private void BuildView()
		{
			var view = HI.BuildView(BML.LoadDefinition(OJK.N (249153)), Context, this.ScrollView, ApplicationItem.OT, this);
			view.FindControl<DWWebView>(OJK.N (18391)).YIN(Description, false);
			var qrImage = view.FindControl<DWImageView>(OJK.N (72035));
			RenderQrCode(qrImage);
		}

		private void RenderQrCode(DWImageView imageView)
		{
            // With no user or content id, the image stays blank instead of showing an empty code.
            if (string.IsNullOrEmpty(PinData))
                return;

			BarcodeWriter writer = new BarcodeWriter();
			writer.Format = BarcodeFormat.QR_CODE;
			// Fixed 200 by 200 pixels, whatever the image view's size.
			writer.Options = new ZXing.Common.EncodingOptions {
				Width = 200,
				Height = 200
			};
			writer.Renderer = new ZXing.Rendering.BitmapRenderer();
			imageView.SetImageBitmap( writer.Write(PinData));
		}

		protected Guid UserId
		{
			get {
				return CSL.Q<Guid> (ApplicationItem, OJK.N (248631), Guid.Empty);
			}
		}

		protected Guid ContentId
		{
			get {
				return CSL.Q<Guid> (ApplicationItem, OJK.N (243725), Guid.Empty);
			}
		}

		/// <summary>
		/// Gets the pinData.
		/// </summary>
		/// <value>The pinData.</value>
		protected string PinData {
			get {
				// Both ids come from the arguments OpenQrPage sets; if either is missing the
				// result is empty.
				return UserId == Guid.Empty || ContentId == Guid.Empty ? string.Empty : string.Format (OJK.N (248323), UserId, ContentId);
			}
		}

		protected string Description {
			get {
				// Passes the page's indexer value and a formatted localized string to GSL.Q.
				return GSL.Q(this[OJK.N (249397)], string.Format(OJK.N (249442), AK.J [OJK.N (249467)]));
			}
		}
	}

    /// <summary>
    /// Rewards list tab.
    /// </summary>
    [CN("InternalRewards")]
    internal sealed class LoyaltyRewardsFragment : BaseList<CMSListContent, Android.Widget.LinearLayout, DWViewHolder<CMSListContent>>
    {
        /// <summary>
        /// Layout, root, and list resource ids go to BaseList in the order its constructor expects.
        /// </summary>
        public LoyaltyRewardsFragment() : base(2130903118, 2131493001, 2130903093, 2130903069, 2131492999)
        {
        }

        public LoyaltyRewardsFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Also read by LoyaltyCardFragment's static CardTemplate, so it must be set before that
        /// class formats it.
        /// </summary>
        internal static readonly string ItemTemplate = Pelvedor.Resources.TemplateResources.LoyaltyCardRewardListItem;

        public override void OnResume()
        {
            base.OnResume();

            // Reloads on every resume, so rewards whose window opened or closed while the app was
            // paused are added or removed.
            RefreshData();
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            // Started without awaiting, so OnWidgetStart returns before the data arrives.
            AutoAssignDataSourceAsync<List<CMSListContent>>(items => items, false).ConfigureAwait(false);
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            // Cells are created as DWTemplateViewHolder with this layout, which is what lets
            // CreateCell match the template holder.
            viewHolderType = typeof(DWTemplateViewHolder);
            CellLayout = 2130903170;
        }

        protected override void CreateCell(DWViewHolder<CMSListContent> cell)
        {
            if (cell is DWTemplateViewHolder rewardCell)
            {
                rewardCell.SetItemTemplate(ItemTemplate);
                DWImageView backgroundImage = rewardCell.Layout.FindControl<DWImageView>(OJK.N (248256));
                // IsDestroyed is checked before either image is touched.
                if (!backgroundImage.IsDestroyed())
                {
                    backgroundImage.TQN(QE.I(ApplicationItem.OT, 2130837687, (int)backgroundImage.YIN));
                }

                DWImageView overlayImage = rewardCell.Layout.FindControl<DWImageView>(OJK.N (248289));
                if (!overlayImage.IsDestroyed())
                {
                    overlayImage.SetImageResource(2130837686);
                }
            }

            base.CreateCell(cell);
        }

        protected override void DrawCell(int position, DWViewHolder<CMSListContent> cell, CMSListContent item)
        {
            base.DrawCell(position, cell, item);

            cell.Update();
        }

        protected override void ItemClick(DWViewHolder<CMSListContent> cell)
        {
            base.ItemClick(cell);

            // The base handler runs first, then the card opens for the tapped item.
            OpenCard(cell.DataObject);
        }
        protected override void Initialize()
        {
            base.Initialize();

            EmptyText = AK.J[OJK.N (249534)];
            // FilterExpression hides unavailable rewards, and the sort orders by an integer field,
            // smallest first.
            FilterExpression = IsRewardAvailable;
            AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Ascending, item => BN.aen(item.GetValue(OJK.N (577426)))));
        }

        private static bool IsRewardAvailable(CMSListContent item)
        {
            DateTimeOffset? start = BN.aet(item.GetValue(OJK.N (577386)));
            DateTimeOffset? end = BN.aet(item.GetValue(OJK.N (577405)));

            // A remaining-count field at zero or below hides the reward before any date check.
            if (item.ExtraFields.ContainsKey(OJK.N (264355)) && BN.aen(item.ExtraFields[OJK.N (264355)]) <= 0)
            {
                return false;
            }

            if (start.HasValue && end.HasValue)
            {
                DateTimeOffset from = start.Value;
                DateTimeOffset to = end.Value;
                // Start and end in the same minute mark an open-ended reward: 10:00:30 to 10:00:50
                // both truncate to 10:00 and show at any time.
                if (new DateTimeOffset(from.Year, from.Month, from.Day, from.Hour, from.Minute, 0, from.Offset) ==
                    new DateTimeOffset(to.Year, to.Month, to.Day, to.Hour, to.Minute, 0, to.Offset))
                {
                    return true;
                }
            }

            // Otherwise the reward is hidden until start has passed and again once end is reached;
            // a missing bound skips its own check.
            if (start.HasValue && start.Value >= DateTimeOffset.Now)
            {
                return false;
            }

            if (end.HasValue && end.Value <= DateTimeOffset.Now)
            {
                return false;
            }

            return true;
        }

        private void OpenCard(CMSListContent content)
        {
            // Client-only child pages are dropped first, so repeated taps do not pile up card
            // pages.
            ApplicationItem.Children.RemoveAll(child => child.IsClientOnly);
            var page = ApplicationItem.BT(AK.J[OJK.N (24877)], typeof(LoyaltyCardFragment));
            // Both the whole list and the tapped item go in under the keys LoyaltyCardFragment
            // reads for WLN and SelectedContent.
            page.Arguments[OJK.N (243545)] = Data;
            page.Arguments[OJK.N (248310)] = content;
            page.SetSelectedObject(content);
            ShowChild(page, true);
        }
    }

    /// <summary>
    /// Info page that shows a localized title and HTML taken from the page's own indexer.
    /// </summary>
    [Pelvedor.UI.AMLayout(2130903171)]
    [Pelvedor.UI.AMRootID(2131493001)]
    internal sealed class RewardInfoFragment: OO
	{
		public RewardInfoFragment ()
		{
		}

		protected RewardInfoFragment (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		#region UI Bindings
		private DWWebView contentWebView;
		[Pelvedor.UI.AMLayoutID(2131493019)]
		protected DWWebView wvContent {
			get {
				return contentWebView;
			}
			
			set {
				contentWebView = value;
			}
		}

		private Android.Widget.TextView titleView;
		[Pelvedor.UI.AMLayoutID(2131492999)]
		protected Android.Widget.TextView txtTitle {
			get {
				return titleView;
			}
			
			set {
				titleView = value;
			}
		}
		#endregion
		protected override void OnWidgetStart ()
		{
			base.OnWidgetStart ();

			txtTitle.Text = Title;
			txtTitle.SetTextColor (ApplicationItem.OT.TitleColor);

			// Set before LoadHtml so the web view has this value when it loads the content.
			wvContent.YIN = OJK.N (15252);
			wvContent.LoadHtml(Content, false);
		}
		
		protected string Content {
			get {
				return this [OJK.N (247533)];
			}
		}

		protected string Title {
			get {
				return AK.J [OJK.N (249627)];
			}
		}
	}
}
