/*
 * Shows one campaign together with a customer's name, email and account value, and lets the user
 * open a redemption screen or deduct from the customer's account. OnCreate blanks the labels and
 * starts two thread-pool loads: one for the campaign list of the screen's store, one for the
 * customer's account info. Each load posts its results back to the main thread, either through
 * UpdateDisplay or through DispatchLock. The campaign lives in the screen item's arguments, so
 * Campaign, SelectedItem, CreateItemScreen and SwitchToHelped all read or write that shared
 * ApplicationItem. Button handlers are wired in OnViewStateRestored, and both actions need the
 * screen item to carry a store id.
 */
using Pelvedor.IxvoVo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

using Android.Util;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
    /// <summary>
    /// Declares the screen: it inflates MITADEXS_LAYOUT into linContent, shows customer labels
    /// above it, and exposes its campaign through ICMSListContent.
    /// </summary>
    [Layout(2131427447)]
    [MenuResource(2130903076)]
    internal sealed class ScreenPaymill2 : MitaDexMasterDetailsScreen, ICMSListContent, IReceiver
    {
        /// <summary>
        /// The three service fields are filled only by InstanceSetup, which only the parameterless
        /// constructor calls; the JNI constructor leaves them null.
        /// </summary>
        private ApplicationsContext ApplicationsContextInstance;
        private UserSettings UserSettingsInstance;
        private CampaignService CampaignServiceInstance;
        /// <summary>
        /// Holds the last campaign read by SelectedItem; it is overwritten on every read and never
        /// read back inside this class.
        /// </summary>
        private CMSListContent campaign_;
        /// <summary>
        /// Built on the first Items read and reused afterwards, so a later ApplicationItem swap
        /// does not change the list it returns.
        /// </summary>
        private ReadOnlyCollection<CMSListContent> listContents_;
        /// <summary>
        /// Stays null until ApplyLayout inflates a layout; UpdateDisplay uses that null to decide
        /// whether to inflate or only refresh.
        /// </summary>
        private MitaDexScreenLayout layout_;
        /// <summary>
        /// Created on the first redeem and then reused, so its title keeps the campaign name from
        /// that first call.
        /// </summary>
        private ScreenItem redeemScreen_;

        private TextView tvName_;
        private TextView tvEmail_;
        private TextView tvValue_;
        private LinearLayout linContent_;
        private DWButton btnDeduct_;
        private DWButton btnRedeem_;
        private ScrollView scrlContent_;

        private string custName_;
        private string custEmail_;
        /// <summary>
        /// Written on a thread-pool thread by LoadCustomerInfo and read on the main thread by
        /// DispatchLock.
        /// </summary>
        private int custAccountValue_;

        public ScreenPaymill2()
        {
            InstanceSetup();
        }
        public ScreenPaymill2(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        /// <summary>
        /// Built once per process from a resource format string and the campaign-details layout
        /// name.
        /// </summary>
        private static readonly string MITADEXS_LAYOUT = string.Format(StringResources.Get(182589), LayoutNames.CampaignDetails);

        /// <summary>
        /// Each Identifier attribute binds the property to the view with that resource id;
        /// ApplyLayout, ApplyTheme and the label updates dereference these views without null
        /// checks.
        /// </summary>
        [Identifier(Resource.Id.tvName)]
        protected TextView tvName
        {
            get { return tvName_; }
            set { tvName_ = value; }
        }

        [Identifier(Resource.Id.tvEmail)]
        protected TextView tvEmail
        {
            get { return tvEmail_; }
            set { tvEmail_ = value; }
        }

        [Identifier(Resource.Id.tvValue)]
        protected TextView tvValue
        {
            get { return tvValue_; }
            set { tvValue_ = value; }
        }

        [Identifier(Resource.Id.linContent)]
        protected LinearLayout linContent
        {
            get { return linContent_; }
            set { linContent_ = value; }
        }

        [Identifier(Resource.Id.btnDeduct)]
        protected DWButton btnDeduct
        {
            get { return btnDeduct_; }
            set { btnDeduct_ = value; }
        }

        [Identifier(Resource.Id.btnRedeem)]
        protected DWButton btnRedeem
        {
            get { return btnRedeem_; }
            set { btnRedeem_ = value; }
        }

        [Identifier(Resource.Id.scrlContent)]
        protected ScrollView scrlContent
        {
            get { return scrlContent_; }
            set { scrlContent_ = value; }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Data loads start only for a signed-in user who has a customer argument; both loads
            // finish later on pool threads, so the layout applied below may still lack its
            // campaign.
            if (IsSignedIn && CustomerId != Guid.Empty)
            {
                BypassSetupAndMigrate();
                LoadCampaign();
                GetCustomerInfo();
            }
            ApplyLayout();
            UpdateDisplay(true);
        }

        /// <summary>
        /// Handlers are attached with += on every call, so the button texts and taps are set up
        /// here rather than in OnCreate.
        /// </summary>
        protected override void OnViewStateRestored()
        {
            base.OnViewStateRestored();
            btnRedeem.Text = Translations.Current["REDEEM_CAMPAIGN_BUTTON"];
            btnRedeem.Tapped += CustomerImage;
            btnDeduct.Text = Translations.Current["SUBCMD_DEDUCT_ACCOUNT"];
            btnDeduct.Tapped += SyncCampaignButton;
        }

        protected void FullUpdate()
        {
            UpdateDisplay(false);
        }

        /// <summary>
        /// When force is false, the refresh runs only where IsWindows is true, so on other
        /// platforms FullUpdate does nothing. With an existing layout, only the campaign node is
        /// refreshed. Without one, ApplyLayout is tried, and a successful inflation is followed by
        /// FullUpdate. The deduct button's visibility is always recomputed on the main thread
        /// afterwards.
        /// </summary>
        protected void UpdateDisplay(bool force = false)
        {
            Action updateAction = null;

            if (IsWindows == false && force == false)
                return;

            if (layout_ != null)
            {
                layout_.UpdateNode(Campaign, false);
            }
            else
            {
                ApplyLayout();
                if (layout_ != null)
                    FullUpdate();
            }

            if (btnDeduct != null)
            {
                if (updateAction == null)
                {
                    updateAction = new Action(UpdateDeductButton);
                }
                LifecycleRuntimeHelper.RunOnMainThread(updateAction);
            }
        }

        /// <summary>
        /// Clears the labels and shows a zero value before the customer info arrives, so stale text
        /// is not shown while LoadCustomerInfo runs.
        /// </summary>
        private void BypassSetupAndMigrate()
        {
            tvName.Text = string.Empty;
            tvName.Visibility = ViewStates.Visible;
            tvEmail.Text = string.Empty;
            tvEmail.Visibility = ViewStates.Visible;
            tvValue.Text = ValueFormatter.Format(0, Translations.Current["VALUE_PROPERTY_SINGULAR"], Translations.Current["VALUE_PROPERTY_PLURAL"]);
            tvValue.Visibility = ViewStates.Visible;
        }

        private void ApplyLayout()
        {
            // layout is never assigned before this check, so MITADEXS_LAYOUT is always the one
            // inflated.
            string layout = null;
            if (IsSignedIn)
            {
                if (CustomerId != Guid.Empty)
                {
                    // Returning here skips inflation until LoadCampaign has stored the campaign;
                    // the loader's UpdateDisplay call then inflates it.
                    if (Campaign == null)
                        return;
                }
            }
            else
            {
                // A user who is not signed in gets the redeem button, and btnDeduct is left as it
                // is.
                btnRedeem.Visibility = ViewStates.Visible;
            }

            if (layout == null)
                layout = MITADEXS_LAYOUT;

            if (string.IsNullOrEmpty(layout) == false)
            {
                // Inflation happens on every call that gets this far, into linContent, with this
                // screen passed to Box.Inflate.
                layout_ = Box.Inflate(MitaDexScreenLayout.Parse(layout), Inflater, linContent, ApplicationItem.Theme, this);

                // Both images are optional; the layout is used as inflated when either name is
                // absent.
                var image0 = layout_.FindDistrib<DWImageView>("default_rekeyed_image");
                if (image0 != null)
                    image0.SetImage(ResourcesHelper.GetDrawableForAttr(ApplicationItem.Theme, 2130837678, image0.ImageResId));

                var image1 = layout_.FindDistrib<DWImageView>("default_value_image");
                if (image1 != null)
                    image1.SetImage(SyncHelper.GetDrawable(2130837677));
            }

            if (IsSignedIn)
            {
                // The same rule as UpdateDeductButton, applied right after inflation: visible only
                // with both a campaign and a customer.
                btnDeduct.Visibility = (Campaign != null && CustomerId != Guid.Empty) ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private void SyncCampaignButton(object sender, EventArgs e)
        {
            RedeemCampaignAsync();
        }

        private void CustomerImage(object sender, EventArgs e)
        {
            CustomerController();
        }

        /// <summary>
        /// Callers run on pool threads, so the alert is posted to the main thread rather than shown
        /// directly.
        /// </summary>
        private void Security(string title, string message)
        {
            LifecycleRuntimeHelper.RunOnMainThread(() => AlertMessage.Show(title, message));
        }

        private void ExecuteUIUpdate()
        {
            LifecycleRuntimeHelper.RunOnMainThread(new Action(DispatchLock));
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            AndroidExtensions.ApplyFont(tvName, ApplicationItem.Theme, "");
            tvName.TextSize = 24f;
            tvName.SetTextColor(ApplicationItem.Theme.TitleColor);
            AndroidExtensions.ApplyFont(tvEmail, ApplicationItem.Theme, "");
            tvEmail.TextSize = 15f;
            tvEmail.SetTextColor(ApplicationItem.Theme.TitleColor);
            // The value label is bold and uses the theme's body color, while the name and email
            // use the title color.
            AndroidExtensions.ApplyFont(tvValue, ApplicationItem.Theme, global::Android.Graphics.TypefaceStyle.Bold, "");
            tvValue.TextSize = 18f;
            tvValue.SetTextColor(ApplicationItem.Theme.BodyColor);
        }

        protected Pelvedor.DataModel.ApplicationUser ApplicationUserInstance
        {
            get
            {
                return ApplicationsContextInstance.LoginControllerInstance.ApplicationUserInstance;
            }
        }

        protected Guid CustomerId
        {
            get
            {
                // Falls back to Guid.Empty when the argument is missing, and callers treat Empty
                // as "no customer".
                return ScreenItemExtensions.GetArgument<Guid>(ApplicationItem, StringResources.Get(176855), Guid.Empty);
            }
        }

        /// <summary>
        /// Clones the current screen item and stores content under the same argument key that
        /// Campaign reads, so the clone opens with content as its selected item.
        /// </summary>
        public ScreenItem CreateItemScreen(object content)
        {
            ScreenItem item = ApplicationItem.Clone();
            item.Arguments[StringResources.Get(181934)] = content;
            return item;
        }

        IList ICMSListContent.Items
        {
            get
            {
                if (listContents_ == null)
                {
                    listContents_ = new ReadOnlyCollection<CMSListContent>(ScreenItemExtensions.GetArgument<List<CMSListContent>>(ApplicationItem, StringResources.Get(176658), new List<CMSListContent>()));
                }
                return listContents_;
            }
        }

        /// <summary>
        /// Reads the argument fresh on each access; assigning null through the setter, as
        /// LoadCampaign can do, leaves the screen without a campaign.
        /// </summary>
        private CMSListContent Campaign
        {
            get
            {
                return ((ICMSListContent)this).SelectedItem as CMSListContent;
            }
            set
            {
                ApplicationItem.Arguments[StringResources.Get(181934)] = value;
            }
        }

        object ICMSListContent.SelectedItem
        {
            get
            {
                campaign_ = ScreenItemExtensions.GetArgument<CMSListContent>(ApplicationItem, StringResources.Get(181934), null);
                return campaign_;
            }
        }

        /// <summary>
        /// Swapping the item changes the Campaign and CustomerId sources, but Items keeps its
        /// cached list.
        /// </summary>
        public void SwitchToHelped(ScreenItem value)
        {
            ApplicationItem = value;
            FullUpdate();
        }

        protected bool IsSignedIn
        {
            get
            {
                // The setting defaults to 1 when absent. Example: authorization level 10 with the
                // setting at 1 gives false, while level 10 with the setting at 25 gives true.
                int val2 = DataConverter.ToInt(UserSettingsInstance.GetValue(StringResources.Get(176673), 1));
                return this.ApplicationUserInstance.AuthorizationLevel >= 20 || val2 >= 20;
            }
        }

        internal string CustomerFullName
        {
            get { return custName_; }
            set { custName_ = value; }
        }

        internal string CustomerEmail
        {
            get { return custEmail_; }
            set { custEmail_ = value; }
        }
        internal int CustomerAccountValue
        {
            get { return custAccountValue_; }
            set { custAccountValue_ = value; }
        }
        internal string AddCartContractorAccountEvent
        {
            get
            {
                // Empty for a missing user, an empty user id, no campaign, or a signed-in user;
                // otherwise the format string receives the user id and then the campaign id.
                if (this.ApplicationUserInstance == null || this.ApplicationUserInstance.Id == Guid.Empty || Campaign == null || IsSignedIn)
                    return string.Empty;
                return string.Format(StringResources.Get(181947), this.ApplicationUserInstance.Id, Campaign.Id);
            }
        }

        /// <summary>
        /// Resolves the services from the shared container; UserSettings is resolved per login
        /// controller id, so each login gets its own settings.
        /// </summary>
        private void InstanceSetup()
        {
            ApplicationsContextInstance = ServiceContainer.Instance.Resolve<ApplicationsContext>();
            UserSettingsInstance = ServiceContainer.Instance.Resolve<UserSettings>(ApplicationsContextInstance.LoginControllerInstance.Id);
            CampaignServiceInstance = ServiceContainer.Instance.Resolve<CampaignService>();
        }

        private void LoadCampaign()
        {
            // The campaign id comes from a different argument key than the one Campaign stores, so
            // the list lookup below turns an id into the stored campaign object.
            Guid campaignId = ScreenItemExtensions.GetArgument<Guid>(ApplicationItem, StringResources.Get(176906), Guid.Empty);
            if (campaignId == Guid.Empty)
            {
                PLog.Error("The campaign Id is not set", new object[0]);
                return;
            }
            if (ApplicationItem.StoreId.HasValue == false)
            {
                PLog.Error("The store is not set", new object[0]);
                return;
            }

            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                // Runs on a pool thread. A missing table or a null mapping ends the load silently,
                // with no display refresh.
                DataSet dataSet = CampaignServiceInstance.GetCampaigns(ApplicationItem.StoreId.Value, 0ul);
                if (dataSet != null && dataSet.Tables.Contains(StringResources.Get(521766)))
                {
                    using (DataTable table = dataSet.Tables[StringResources.Get(521766)])
                    {
                        List<CMSListContent> campaigns = DataTableMapper.ToList<CMSListContent>(table, StringResources.Get(251860));
                        if (campaigns != null)
                        {
                            // FirstOrDefault stores null when no row has the id; the forced
                            // UpdateDisplay that follows then inflates the layout, or skips it
                            // while the campaign is still null.
                            Campaign = campaigns.FirstOrDefault(c => c.Id == campaignId);
                            LifecycleRuntimeHelper.RunOnMainThread(() => UpdateDisplay(true));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Checks the store id on the calling thread so that DefineClicked can read StoreId.Value
        /// on the pool thread.
        /// </summary>
        private void RedeemCampaignAsync()
        {
            if (ApplicationItem.StoreId.HasValue == false)
            {
                PLog.Error("The store is not set", new object[0]);
                return;
            }
            System.Threading.ThreadPool.QueueUserWorkItem(DefineClicked);
        }

        private void GetCustomerInfo()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(LoadCustomerInfo);
        }

        /// <summary>
        /// A user below the Authorized level first gets a two-option dialog, and
        /// AuthorizationChoice continues from there; an authorized user goes straight to the redeem
        /// screen.
        /// </summary>
        private void CustomerController()
        {
            if (ApplicationUserInstance.HasAuthorizationLevel(UserAccess.AuthorizationLevel.Authorized) == false)
            {
                DialogService dialogs = ServiceContainer.Instance.Resolve<DialogService>();
                string title = Translations.Current[StringResources.Get(176256)];
                string message = Translations.Current[StringResources.Get(182148)];
                string[] options = new string[] { Translations.Current[StringResources.Get(176521)], Translations.Current[StringResources.Get(176526)] };
                dialogs.ShowOptions(title, message, options, AuthorizationChoice, false);
                return;
            }
            OpenRedeemScreen();
        }

        private void OpenRedeemScreen()
        {
            if (redeemScreen_ == null)
            {
                // The child is created only once; its arguments are rewritten below on each call,
                // so the user and campaign ids stay current.
                redeemScreen_ = ApplicationItem.CreateChild(Campaign.Name, typeof(ScreenRedeemCampaign), new KeyValuePair<string, string>[0]);
            }
            redeemScreen_.Arguments[StringResources.Get(182255)] = ApplicationUserInstance.Id;
            redeemScreen_.Arguments[StringResources.Get(176838)] = Campaign.Id;
            NavigateTo(redeemScreen_, true);
        }

        private void UpdateDeductButton()
        {
            btnDeduct.Visibility = (Campaign != null && CustomerId != Guid.Empty) ? ViewStates.Visible : ViewStates.Gone;
        }

        private void DispatchLock()
        {
            tvEmail.Text = CustomerEmail;
            tvName.Text = CustomerFullName;
            tvValue.Text = ValueFormatter.Format(CustomerAccountValue, Translations.Current["VALUE_PROPERTY_SINGULAR"], Translations.Current["VALUE_PROPERTY_PLURAL"]);
            // A zero or negative account value disables deduction; the button is not re-enabled
            // here when the value later rises.
            if (CustomerAccountValue <= 0 && btnDeduct != null)
            {
                btnDeduct.Enabled = false;
            }
        }

        private void DefineClicked(object state)
        {
            // Runs on a pool thread. A missing result table shows a generic error, and a non-zero
            // result code shows the translation of the error key from the table.
            DataSet dataSet = CampaignServiceInstance.RedeemCampaign(ApplicationItem.StoreId.Value, Campaign.Id, CustomerId);
            if (dataSet == null || dataSet.Tables.Contains(StringResources.Get(182290)) == false)
            {
                Security(Translations.Current[StringResources.Get(182303)], Translations.Current[StringResources.Get(182358)]);
                return;
            }

            using (DataTable table = dataSet.Tables[StringResources.Get(182290)])
            {
                object resultCode = DataConverter.GetValue(table, new string[] { StringResources.Get(182471) });
                if (DataConverter.ToInt(resultCode) != 0)
                {
                    object errorKey = DataConverter.GetValue(table, new string[] { StringResources.Get(166461) });
                    Security(Translations.Current[StringResources.Get(182303)], Translations.Current[DataConverter.ToText(errorKey)]);
                    return;
                }
                // On success the store is resynchronised rather than the customer labels being
                // refreshed here.
                LifecycleRuntimeHelper.SynchronizeStore(ApplicationItem.StoreId.Value, true, false);
            }
        }

        private void LoadCustomerInfo(object state)
        {
            DataSet dataSet = CampaignServiceInstance.GetUserAccountInfo(AppGlobals.MitaDex.Application.Id, CustomerId);
            if (dataSet != null && dataSet.Tables.Contains(StringResources.Get(182290)))
            {
                using (DataTable table = dataSet.Tables[StringResources.Get(182290)])
                {
                    object resultCode = DataConverter.GetValue(table, new string[] { StringResources.Get(182471) });
                    // A result code of 0 stores the three customer fields and posts DispatchLock
                    // to update the labels.
                    if (DataConverter.ToInt(resultCode) == 0)
                    {
                        CustomerFullName = DataConverter.ToText(DataConverter.GetValue(table, new string[] { StringResources.Get(158882) }));
                        CustomerEmail = DataConverter.ToText(DataConverter.GetValue(table, new string[] { StringResources.Get(124189) }));
                        CustomerAccountValue = DataConverter.ToInt(DataConverter.GetValue(table, new string[] { StringResources.Get(86015) }));
                        ExecuteUIUpdate();
                    }
                    else
                    {
                        object errorKey = DataConverter.GetValue(table, new string[] { StringResources.Get(166461) });
                        Security(Translations.Current[StringResources.Get(182303)], Translations.Current[DataConverter.ToText(errorKey)]);
                    }
                }
            }
            else
            {
                // Without a result table, an error is shown and the fields are reset to empty
                // strings and -1, with no label update posted.
                Security(Translations.Current[StringResources.Get(182303)], Translations.Current[StringResources.Get(182484)]);
                CustomerFullName = string.Empty;
                CustomerEmail = string.Empty;
                CustomerAccountValue = -1;
            }
        }

        /// <summary>
        /// Only choice 1, the second dialog option, starts the authorization request, and the
        /// redeem screen opens only if that request is granted.
        /// </summary>
        private async void AuthorizationChoice(int choice)
        {
            if (choice != 1)
                return;

            bool authorized = await AppGlobals.Services.Authorization.RequestAsync(UserAccess.AuthorizationLevel.Authorized, true);
            if (authorized)
            {
                OpenRedeemScreen();
            }
        }
    }
}
