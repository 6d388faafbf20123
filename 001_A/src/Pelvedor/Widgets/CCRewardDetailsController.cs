/*
 * Shows the details of one reward, read from the item's "Reward" argument, in a layout built from
 * a default template and data-bound to that reward. Customers get a Redeem button which, after an
 * optional login prompt, opens a QR-code child that carries their user id and the reward id.
 * Employees (authorization level 20 or more) who open it for a customer id instead fetch the
 * campaign and the customer's account on thread-pool threads. The campaign is written into the
 * "Reward" argument and the form refreshes on the UI thread, after which Confirm redeems the
 * campaign on the server. IAMNextPrevious exposes the "Rewards" argument list and the current
 * reward for paging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.UI;
using MitaDex;
using Environment = Pelvedor.Environment;

namespace Pelvedor.Widgets
{
    [AMLayout(Resource.Layout.CMSS_DetailsController)]
    [AMRootID(Resource.Id.widget_view)]
    class CCRewardDetailsController : WidgetBase, IAMNextPrevious, IAMUpdateable
    {
        #region Controls

        [AMLayoutID(Resource.Id.tvName)]
        protected TextView tvName { get; set; }

        [AMLayoutID(Resource.Id.tvEmail)]
        protected TextView tvEmail { get; set; }

        [AMLayoutID(Resource.Id.tvValue)]
        protected TextView tvValue { get; set; }

        [AMLayoutID(Resource.Id.linContent)]
        protected LinearLayout linContent { get; set; }

        [AMLayoutID(Resource.Id.btnDeduct)]
        protected DWButton btnDeduct { get; set; }

        [AMLayoutID(Resource.Id.btnRedeem)]
        protected DWButton btnRedeem { get; set; }

        [AMLayoutID(Resource.Id.scrlContent)]
        protected ScrollView scrlContent { get; set; }

        #endregion

        #region Fields

        IApplicationService applicationService;
        IApplicationSettingsService applicationSettingsService;
        IPelvedorUsageService usageService;

        CMSListContent currentItem;

        ReadOnlyCollection<CMSListContent> currentCollection;

        /// <summary>
        /// Holds the shared reward cell template from CCRewardsController, followed by a web view
        /// bound to the description field, all in one vertical container.
        /// </summary>
        static readonly string DefaultDetailTemplateCustomer = string.Format("<container direction=\"vertical\" >{0}<webview data-field=\"description\" padding=\"10,16,10,18\" /></container>", CCRewardsController.ItemTemplate);

        /// <summary>
        /// detailLayout stays null until CreateLayout builds it, and UpdateFormInternal treats null
        /// as the signal to build instead of rebind. redeemApplicationItem is created on the first
        /// redeem and then reused.
        /// </summary>
        LayoutTemplate detailLayout;
        ApplicationItem redeemApplicationItem;

        #endregion

        #region Properties

        /// <summary>
        /// Read from the current application on every access rather than cached.
        /// </summary>
        protected ApplicationUser ApplicationUser { get { return applicationService.CurrentApplication.ApplicationUserInstance; } }

        /// <summary>
        /// Guid.Empty when no customer was passed; the employee paths test against it.
        /// </summary>
        protected Guid CustomerApplicationUserId { get { return this.ApplicationItem.GetArgument ("CustomerApplicationUserId", Guid.Empty); } }

        #endregion

        #region Public Methods

        /// <summary>
        /// The sibling's "Reward" argument is the key that CurrentItem reads, so the new item opens
        /// on newCurrentItem.
        /// </summary>
        public ApplicationItem MakeSiblingApplicationItem (object newCurrentItem)
        {
            var ai = this.ApplicationItem.CreateSibling ();
            ai.Arguments ["Reward"] = newCurrentItem;
            return ai;
        }

        #endregion

        #region IAMNextPrevious Members

        IList IAMNextPrevious.CurrentCollection {
            get { 
                // Wrapped once from the "Rewards" argument, or from an empty list when it is
                // missing, and then cached; UpdateFromApplicationItem does not reset it.
                if (currentCollection == null) {
                    currentCollection = new ReadOnlyCollection<CMSListContent> (this.ApplicationItem.GetArgument ("Rewards", new List<CMSListContent>()));
                }

                return currentCollection;
            }
        }

        /// <summary>
        /// The getter goes through the interface getter, which re-reads "Reward" and refreshes the
        /// currentItem field. The setter writes that same argument, so a set is visible to the next
        /// get.
        /// </summary>
        CMSListContent CurrentItem {
            get { return ((IAMNextPrevious)this).CurrentItem as CMSListContent; }
            set { this.ApplicationItem.Arguments ["Reward"] = value; }
        }

        object IAMNextPrevious.CurrentItem
        {
            get { 
                currentItem = this.ApplicationItem.GetArgument<CMSListContent> ("Reward", null);
                return currentItem;
            }
        }

        #endregion

        #region Constructors

        public CCRewardDetailsController () : base ()
        {
            InitializeServices ();
        }

        public CCRewardDetailsController (IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership)
        {
        }

        #endregion

        #region WidgetBase

        public override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);

            // Both fetches run on pool threads and can finish in either order; each one refreshes
            // its own part of the UI when done.
            if (IsEmployee && CustomerApplicationUserId != Guid.Empty) {
                CreateUserInfoView ();
                GetCampaign (); // will update UI once campaign is retrieved from server.
                GetCustomerInfo (); // will update UI once customer info is retrieved from server.
            }

            CreateLayout ();

            // Forced because the activity has not started yet, which would otherwise make
            // UpdateFormInternal return immediately.
            UpdateFormInternal (true);
        }

        protected override void ActivityDidWire ()
        {
            base.ActivityDidWire ();

            btnRedeem.Text = L.S["Redeem"];
            btnRedeem.OnClick += HandleRedeemButtonClicked;

            btnDeduct.Text = L.S["Confirm"];
            btnDeduct.OnClick += HandleDeductButtonClicked;
        }

        protected void UpdateForm ()
        {
            UpdateFormInternal (false);
        }

        protected void UpdateFormInternal (bool force = false)
        {
            // Updates that are not forced are skipped until the activity has started.
            if (!activityDidStart && !force) {
                return;
            }

            // With a layout, the current reward is bound into it. Without one, CreateLayout is
            // tried, and if it produced a layout, UpdateForm rebinds. For example, an employee
            // view opened before the campaign arrives has no reward, so CreateLayout returns early
            // and nothing is bound until GetCampaign sets the reward and calls UpdateForm.
            if (detailLayout != null) {
                detailLayout.DataBind (CurrentItem, false);
            } else {
                CreateLayout ();

                if (detailLayout != null) {
                    UpdateForm ();
                }
            }

            if (btnDeduct != null) {
                // Confirm is shown only when there is both a reward and a customer id.
                UIManager.Execute (() => { btnDeduct.Visibility = CurrentItem == null || CustomerApplicationUserId == Guid.Empty ? ViewStates.Gone : ViewStates.Visible; });
            }
         }

        void CreateUserInfoView ()
        {
            // Placeholders stay until GetCustomerInfo fills in the real values; the point count
            // starts at 0, formatted with the singular and plural labels.
            tvName.Text = "-";
            tvName.Visibility = ViewStates.Visible;

            tvEmail.Text = "-";
            tvEmail.Visibility = ViewStates.Visible;

            tvValue.Text = 0.Display (L.S ["Point"], L.S ["Points"]);
            tvValue.Visibility = ViewStates.Visible;
        }

        void CreateLayout ()
        {
            // definition starts as null, so the default customer template is the one that gets
            // built.
            string definition = null;
            if (IsEmployee) {
                // An employee viewing a customer's reward waits for GetCampaign to supply the
                // reward before any layout is built.
                if (CustomerApplicationUserId != Guid.Empty && CurrentItem == null) {
                    return;
                }
            } else {
                btnRedeem.Visibility = ViewStates.Visible;
            }

            if (definition == null) {
                definition = DefaultDetailTemplateCustomer;
            }

            if (!string.IsNullOrEmpty (definition)) {
                detailLayout = LayoutManager.BuildView (LayoutTemplate.LoadDefinition (definition), Context, linContent, ApplicationItem.Style, this);

                // Both images are optional in the template. Each is set only when its named
                // control exists, and the header is tinted with its control's color.
                DWImageView imageHeader = detailLayout.FindControl<DWImageView> ("rewardcellheader");

                if (imageHeader != null) {
                    imageHeader.SetImage (ImageHandler.GetColoredResource (ApplicationItem.Style, Resource.Drawable.Rewards_header, (int)imageHeader.Color));
                }

                DWImageView imageCell = detailLayout.FindControl<DWImageView> ("rewardcell");

                if (imageCell != null) {
                    imageCell.SetImage (ImageUtils.GetResourceDrawable (Resource.Drawable.Rewards_cell));
                }
            }

            if (IsEmployee) {
                btnDeduct.Visibility = CurrentItem == null || CustomerApplicationUserId == Guid.Empty ? ViewStates.Gone : ViewStates.Visible;
            }
         }
        #endregion

        #region Event Handlers

        void HandleDeductButtonClicked (object sender, EventArgs e)
        {
            RedeemCampaign ();
        }

        void HandleRedeemButtonClicked (object sender, EventArgs e)
        {
            ShowRedeemController();
        }

        #endregion

        #region WidgetBase

        public override void ApplyTheme ()
        {
            base.ApplyTheme ();
                
            this.tvName.SetFont (this.ApplicationItem.Style);
            this.tvName.TextSize = 24;
            this.tvName.SetTextColor (this.ApplicationItem.Style.TitleColor);

            this.tvEmail.SetFont (this.ApplicationItem.Style);
            this.tvEmail.TextSize = 15;
            this.tvEmail.SetTextColor (this.ApplicationItem.Style.TitleColor);

            this.tvValue.SetFont (this.ApplicationItem.Style, TypefaceStyle.Bold);
            this.tvValue.TextSize = 18;
            this.tvValue.SetTextColor (this.ApplicationItem.Style.BodyColor);
        }

        #endregion

        #region Employee

        internal string CustomerFullName { get; set; }

        internal string CustomerEmail { get; set; }

        internal int CustomerAccountValue { get; set; }

        protected bool IsEmployee
        {
            get {
                // An employee is marked when either the user's own authorization level or the
                // saved TempUserLevel (default 1) reaches 20; for example, user level 10 with temp
                // level 25 counts.
                var tempLevel = applicationSettingsService.LoadValue ("TempUserLevel", 1).DBInt();
                return (ApplicationUser.AuthorizationLevel >= 20) || (tempLevel >= 20);
            }
        }

        #endregion

        #region Private Methods

        internal string RedeemCode
        {
            get
            {
                // No code is returned for employees, for a missing user or empty user id, or when
                // there is no current reward. Otherwise the text is CID:[user id],RID:[reward id],
                // the same format CCRewardQRCodeController builds.
                if (ApplicationUser == null || ApplicationUser.Id == Guid.Empty || CurrentItem == null || IsEmployee) {
                    return string.Empty;
                }

                return string.Format("CID:[{0}],RID:[{1}]", ApplicationUser.Id, CurrentItem.Id);
            }
        }

        private void InitializeServices ()
        {
            // The application service is resolved first because the settings service is keyed by
            // the current application's Id.
            applicationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<IApplicationService> ();

            applicationSettingsService = Pelvedor.IoC.ServiceLocator.Default.Resolve<IApplicationSettingsService>(applicationService.CurrentApplication.Id);
            usageService = Pelvedor.IoC.ServiceLocator.Default.Resolve<IPelvedorUsageService> ();
        }

        private void GetCampaign ()
        {
            // Without a campaign id or a server id nothing is fetched, so the reward and the
            // layout stay empty for the employee.
            var campaignId = this.ApplicationItem.GetArgument<Guid> ("CampaignId", Guid.Empty);

            if (campaignId == Guid.Empty) {
                Log.Warning ("Invalid campaign id");
                return;
            }

            if (!this.ApplicationItem.ServerId.HasValue) {
                Log.Warning ("Unkown server ID, we won't be able to retrieve the campaigns.");
                return;
            }

            ThreadPool.QueueUserWorkItem (state => {
                var data = usageService.GetCampaigns (ApplicationItem.ServerId.Value, 0); // new campaigns

                if (data != null && data.Tables.Contains("Campaigns")) {
                    using (var campaignTable = data.Tables["Campaigns"]) {
                        // Rows of the Campaigns table become CMSListContent items, with
                        // ExtraFields passed to the conversion. The row whose Id equals the
                        // requested campaign id becomes the reward; when none matches it is null,
                        // which keeps Confirm hidden.
                        var campaigns = campaignTable.ConvertTo<CMSListContent> ("ExtraFields");

                        if (campaigns != null) {
                            CurrentItem = campaigns.FirstOrDefault(campaign => campaign.Id == campaignId);
                            // This runs on a pool thread, so the form update is sent to
                            // UIManager.Execute.
                            UIManager.Execute(UpdateForm);
                        }
                    }
                }
            });
        }

        private void RedeemCampaign ()
        {
            if (!this.ApplicationItem.ServerId.HasValue) {
                Log.Warning ("Unkown server ID, we won't be able to retrieve the campaigns.");
                return;
            }

            // CurrentItem is read on the pool thread; Confirm is visible only while a reward is
            // set.
            ThreadPool.QueueUserWorkItem (state => {
                var data = usageService.RedeemCampaign (ApplicationItem.ServerId.Value, CurrentItem.Id, CustomerApplicationUserId);

                if (data == null || !data.Tables.Contains("Result")) {
                    ShowMessage (L.S ["Sorry, something went wrong"], L.S ["Something went wrong while trying to redeem this reward."]);
                    return;
                }

                using (var resultTable = data.Tables["Result"]) {
                    // Any non-zero Status is a failure and shows the server's Message text. Status
                    // 0 navigates to the item with this item's server id.
                    if (resultTable.FirstField ("Status").DBInt () != 0) {
                        ShowMessage (L.S ["Sorry, something went wrong"], L.S [resultTable.FirstField("Message").DBString()]);
                        return;
                    }

                    UIManager.NavigateTo (ApplicationItem.ServerId.Value, true, false);
                }
            });

        }

        private void GetCustomerInfo ()
        {
            ThreadPool.QueueUserWorkItem (state => {
                // Customer details are looked up under the DreamApp id of AppData.MitaDex, not
                // this item's server id.
                var data = usageService.GetUserAccountInfo (AppData.MitaDex.DreamApp.Id, CustomerApplicationUserId);

                if (data != null && data.Tables.Contains("Result")) {
                    using (var resultTable = data.Tables["Result"]) {
                        if (resultTable.FirstField ("Status").DBInt () != 0) {
                            ShowMessage (L.S ["Sorry, something went wrong"], L.S [resultTable.FirstField("Message").DBString()]);
                            return;
                        }

                        CustomerFullName = resultTable.FirstField ("Name").DBString ();
                        CustomerEmail = resultTable.FirstField ("Email").DBString ();
                        CustomerAccountValue = resultTable.FirstField ("Value").DBInt ();

                        UpdateCustomerInfo ();
                    }   
                } else {
                    // When the result is missing, the values become empty and -1, but
                    // UpdateCustomerInfo is not called, so the "-" and 0 placeholders remain on
                    // screen.
                    ShowMessage (L.S ["Sorry, something went wrong"], L.S ["We couldn't get the information about this customer."]);
                    CustomerFullName = string.Empty;
                    CustomerEmail = string.Empty;
                    CustomerAccountValue = -1;
                }               
            });
        }

        private void ShowRedeemController ()
        {
            // Users who are not authorized are asked to register or log in. Answering Yes (index
            // 1) runs IsInRoleAsync for the "application" context and goes on to the QR code only
            // when it returns true.
            if (!ApplicationUser.IsInRole(Pelvedor.Environment.AuthorizationLevel.Authorized)) {
                Pelvedor.IoC.ServiceLocator.Default.Resolve<IUIService> ().ShowAlertMessage (L.S["Do you want to continue?"], L.S["You need to register or login before you can proceed."], new [] {
                    L.S["No"],
                    L.S["Yes"],
                }, async index => {
                    if (index == 1) {
                        if (await AppData.Services.IApplicationUserAccountService.IsInRoleAsync (Environment.AuthorizationLevel.Authorized, true, "application")) {
                            InternalShowRedeemController ();
                        }
                    }                
                }, false);
                return;
            }

            InternalShowRedeemController();
        }

        private void InternalShowRedeemController()
        {
            // The child is created once, titled with the first reward's name. The ids below are
            // rewritten on every call, so the QR code matches the current user and reward.
            if (redeemApplicationItem == null) {
                redeemApplicationItem = this.ApplicationItem.CreateChild (CurrentItem.Name, typeof(CCRewardQRCodeController), new KeyValuePair<string, string> [] { });
            }

            redeemApplicationItem.Arguments ["ApplicationUserId"] = ApplicationUser.Id;
            redeemApplicationItem.Arguments ["RewardId"] = CurrentItem.Id;

            ShowChild (redeemApplicationItem, true);
        }

        /// <summary>
        /// Sends the alert through UIManager.Execute, because the pool-thread callbacks above call
        /// this method directly.
        /// </summary>
        private void ShowMessage (string title, string message)
        {
            UIManager.Execute (() => { DWAlertView.Show (title, message); });
        }

        private void UpdateCustomerInfo () {
            UIManager.Execute (() => {
                tvEmail.Text = CustomerEmail;
                tvName.Text = CustomerFullName;
                tvValue.Text = CustomerAccountValue.Display (L.S ["Point"], L.S ["Points"]);

                // A balance of 0, or the -1 value, disables Confirm, and nothing here enables it
                // again.
                if (CustomerAccountValue <= 0 && btnDeduct != null) {
                    btnDeduct.Enabled = false;
                }
            });
        }

        #endregion

        #region IAMUpdateable

        /// <summary>
        /// Swaps in the new item and rebinds; the cached currentCollection and redeem child are
        /// kept.
        /// </summary>
        public void UpdateFromApplicationItem (ApplicationItem newItem)
        {
            this.ApplicationItem = newItem;
            UpdateForm ();
        }

        #endregion
    }
}
