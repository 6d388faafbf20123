/*
 * Shows a loyalty-card screen whose content depends on the user's role. Customers get a card view
 * with a QR code of their user token. Employees get a camera scanner, and managers also get an
 * Administration button. RefreshView drives the build through CreateView and tracks the built
 * state in didSetupView and wasCustomer. OnShow and OnHide add and remove the action-bar buttons
 * and the scanner each time the widget appears or disappears. A role switch stores a
 * "TempUserLevel" setting that the role properties read, then rebuilds or re-navigates. The static
 * PreInitializeWidget arranges a parent item into card and rewards tabs.
 */
using System;
using Newtonsoft.Json;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using MitaDex;
using System.Text.RegularExpressions;
using ZXing.Mobile;
using ZXing.Common;
using System.Threading.Tasks;
using Android.Support.V4.App;
using System.Reflection;

namespace Pelvedor.Widgets
{
	[Widget("KlantKaart")]
	[WidgetLayout("Widgets/CustomerCard/CCCardControllerTemplate.xml")]
    internal class CCCardController : WidgetBase
    {
		/// <summary>
		/// Set by RefreshView once CreateView has built the role-specific view. CreateView returns
		/// at once while it is true, and OnShow uses it to choose between a first build and a
		/// re-show.
		/// </summary>
		private bool didSetupView;
		/// <summary>
		/// Holds the IsCustomer value from when the view was last built. RefreshView compares it
		/// with the current IsCustomer to detect a role switch.
		/// </summary>
		private bool wasCustomer;
        private CCCardView cardview;
        private DWButton btnAdministration;
        private RelativeLayout relScannerContainer;
        /// <summary>
        /// Non-null while a scanner is displayed. SetupScanner skips DisplayScanner while it is
        /// set, and DestroyScanner clears it so the next show can create a fresh one.
        /// </summary>
        private ScannerFragment scannerFragment;
        /// <summary>
        /// Keeps SetupScanner from starting a second permission request while one is pending.
        /// </summary>
        private bool _isAskingPermission;
        private PermissionsResult _permissionResult;
        /// <summary>
        /// Debounce flag for the scan callback: while true, further scan results are dropped.
        /// </summary>
        private bool _isProcessingScan;
        /// <summary>
        /// Created lazily on first use and reused, so repeated taps show the same child item.
        /// </summary>
        private ApplicationItem administrationApplicationItem;
        private ApplicationItem rewardsApplicationItem;
        private Pelvedor.Services.IApplicationService applicationService;
        private Pelvedor.Services.IApplicationSettingsService applicationSettingsService;
        private DWButton btnLoginOrRegister;
        private DWLinearLayout pnlPlaceholder;

        /// <summary>
        /// Accepts exactly "CID:[...],RID:[...]" where each id is runs of hex digits, each
        /// optionally followed by one hyphen. For example, "CID:[ab12-cd34],RID:[ef56]" yields
        /// CustomerId "ab12-cd34" and RewardId "ef56", and the anchors reject any surrounding text.
        /// </summary>
        private static readonly Regex qrInputRegex = new Regex("^CID:\\[(?<CustomerId>([a-fA-F0-9]+-?)+)\\],RID:\\[(?<RewardId>([a-fA-F0-9]+-?)+)\\]$", RegexOptions.Compiled);

        /// <summary>
        /// Default constructor
        /// </summary>
        public CCCardController()
        {
            // Initialize services
            InitializeServices();
        }

        /// <summary>
        /// You should always provide this constructor overload in order for the Xamarin Mono runtime 
        /// to be able to call the constructor.
        /// </summary>
        /// <param name="ptr"></param>
        /// <param name="ownership"></param>
        protected CCCardController(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }
		
		protected override void AMSetupControls()
        {
            base.AMSetupControls();

            // Controls are available at this point
            pnlPlaceholder = this.FindControl<DWLinearLayout>("pnlPlaceholder");

            if (this.FindControl<DWButton>("btnLogin") is {} loginButton)
            {
                btnLoginOrRegister = loginButton;
                // Removing the handler before adding it keeps exactly one subscription if setup
                // runs more than once.
                btnLoginOrRegister.OnClick -= HandleLoginOrRegisterButtonClicked;
                btnLoginOrRegister.OnClick += HandleLoginOrRegisterButtonClicked;
            }
        }

        /// <summary>
        /// Removes the login placeholder and detaches its button. Nulling both fields makes later
        /// calls do nothing.
        /// </summary>
        private void RemovePlaceholderLoginView()
        {
            if (pnlPlaceholder != null)
            {
                pnlPlaceholder.RemoveFromParent();
                pnlPlaceholder = null;
            }

            if (btnLoginOrRegister != null)
            {
                btnLoginOrRegister.OnClick -= HandleLoginOrRegisterButtonClicked;
                btnLoginOrRegister = null;
            }
        }

        /// <summary>
        /// Builds the customer card or the employee scanner, plus a manager button when IsManager
        /// is true. Both branches touch the root layout under cleanupLock.
        /// </summary>
        private async Task CreateView()
        {
			if (didSetupView)
				return;

            if (IsCustomer)
            {
                lock (cleanupLock)
                {
					RemovePlaceholderLoginView();

                    // Add cardview
                    cardview = new CCCardView(this.Context);
                    // -1 and -2 are the Android MATCH_PARENT and WRAP_CONTENT values: full width,
                    // natural height.
                    LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(-1, -2);
                    layoutParams.SetMargins(10, 10, 10, 10);
                    cardview.LayoutParameters = layoutParams;
                    this.GetRootViewAs<LinearLayout>().NotDestroyed(root => { root.AddView(cardview); });
                }

                // Runs after cardview is assigned, so DisplayQRCode renders the code instead of
                // calling back into CreateView.
                DisplayQRCode();
            }
            else if (IsEmployee)
            {
                lock (cleanupLock)
                {
					RemovePlaceholderLoginView();

                    if (IsManager)
                    {
                        LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(-1, -2);
                        layoutParams.SetMargins(10, 10, 10, 10);

                        btnAdministration = new DWButton(Context, ApplicationItem.Style);
                        btnAdministration.LayoutParameters = layoutParams;
                        btnAdministration.SetNormalText(L.S["Administration"]);
                        btnAdministration.OnClick += HandleAdministrationButtonClicked;
                        this.GetRootViewAs<LinearLayout>().NotDestroyed(root => { root.AddView(btnAdministration); });
                    }
                }

                // Employees get the scanner whether or not they are managers.
                await SetupScanner();
            }
        }

		public override async void OnShow()
		{
			base.OnShow();

			this.AddActionsButtons();

            ShowActivityIndicator();

            // Asks the account service whether the user holds the Authorized level for
            // "application". The activity indicator stays up until the answer arrives.
            var isLoggedIn = await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(Environment.AuthorizationLevel.Authorized, true, "application");
            
            HideActivityIndicator();

            if (isLoggedIn && !didSetupView)
            {
                // ConfigureAwait(false) lets the continuation resume off the UI thread, which is
                // why the view refresh is posted through UIManager.Execute.
                await ApplicationUser.Update().ConfigureAwait(false);
                UIManager.Execute(async () => await RefreshView());
            }
            else if (didSetupView)
            {
                // OnHide destroys the scanner, so a pure employee view needs it recreated on every
                // re-show. The customer card survives hiding.
                if (this.IsEmployee && !this.IsCustomer)
                {
                    await this.SetupScanner();
                }

                await ApplicationUser.Update().ConfigureAwait(false);
            }
		}

        /// <summary>
        /// Mirrors OnShow: drops the action buttons and releases the camera fragment before the
        /// base hide logic runs.
        /// </summary>
        public override void OnHide()
        {
            this.RemoveActions();
            this.DestroyScanner();
            base.OnHide();
        }

        /// <summary>
        /// Customers get Reload in single-app mode and Merchant otherwise. Employees get Customer,
        /// but only outside single-app mode.
        /// </summary>
        private void AddActionsButtons()
        {
            if (this.IsCustomer)
            {
                if (Runtime.Instance.SingleAppMode)
                {
                    AMActionBar.AddButton(L.S["Reload"], UpdateApplicationUser);
                }
                else
                {
					AMActionBar.AddButton(L.S["Merchant"], SwitchRoleInternal);
                }
            }
            else if (IsEmployee && !Runtime.Instance.SingleAppMode)
            {
                AMActionBar.AddButton(L.S["Customer"], SwitchRoleInternal);
            }
        }

        /// <summary>
        /// Removes all three captions whichever were added, so it is harmless to call when some are
        /// absent.
        /// </summary>
        private void RemoveActions()
        {
			AMActionBar.RemoveButton(L.S["Merchant"]);
			AMActionBar.RemoveButton(L.S["Customer"]);
			AMActionBar.RemoveButton(L.S["Reload"]);
        }

        /// <summary>
        /// Hides first so the current buttons and scanner are cleared before SwitchRole changes the
        /// stored level and rebuilds.
        /// </summary>
        private void SwitchRoleInternal()
        {
            OnHide();

            SwitchRole();
        }

        /// <summary>
        /// If the card does not exist yet, it starts CreateView without awaiting it and returns.
        /// CreateView calls back here once the card exists, provided the view has not been set up
        /// already.
        /// </summary>
        private void DisplayQRCode()
        {
			if (cardview == null)
            {
                this.CreateView();
                return;
            }

            var writer = new ZXing.BarcodeWriter();
            writer.Format = ZXing.BarcodeFormat.QR_CODE;
            // The code is rendered as a 200 by 200 bitmap.
            writer.Options = new EncodingOptions { Height = 200, Width = 200 };
            writer.Renderer = new ZXing.Rendering.BitmapRenderer();
            
            // The QR content is the current user's token, which the employee scanner path can read
            // back as a customer id.
            cardview.UpdateQRCodeImage(writer.Write(ApplicationUser.Token));
        }

        /// <summary>
        /// On the first call it sets _isAskingPermission, awaits the camera permission check, then
        /// calls itself. The inner call skips the request, clears the flag because a result now
        /// exists, and displays the scanner. The outer call then resumes, finds scannerFragment set
        /// and returns.
        /// </summary>
        private async Task SetupScanner()
        {
            if (this.relScannerContainer == null)
            {
                this.relScannerContainer = new RelativeLayout(this.Context);
                // Fills the parent, with 50-pixel margins on every side and weight 1 so it takes
                // the remaining space.
                this.relScannerContainer.LayoutParameters = new LinearLayout.LayoutParams(-1, -1)
                {
                    BottomMargin = 50,
                    LeftMargin = 50,
                    RightMargin = 50,
                    TopMargin = 50,
                    Weight = 1.0f
                };
                this.relScannerContainer.Id = 12382;
                // Inserted at index 0, so the scanner sits above any Administration button added
                // earlier.
                this.GetRootViewAs<LinearLayout>().AddView(this.relScannerContainer, 0);
            }

            if (!this._isAskingPermission)
            {
                this._isAskingPermission = true;
                this._permissionResult = await PermissionsManager.CheckPermissionAsync(Permissions.Camera, null);
                await this.SetupScanner();
            }

            // A stored result ends the pending state, so a later show can request permission
            // again.
            if (this._permissionResult != null)
            {
                this._isAskingPermission = false;
            }

            if (scannerFragment != null)
            {
                return;
            }

            this.DisplayScanner();
        }

        private void DisplayScanner()
        {
            // Shows nothing unless the camera permission result exists and reports every
            // permission granted.
            if (this._permissionResult == null || (this._permissionResult != null && !this._permissionResult.AllGranted))
            {
                return;
            }

            // The callback handles one result and then ignores scans for one second. The result is
            // processed on the UI thread through UIManager.Execute.
            this.scannerFragment = new ScannerFragment(async (result) =>
             {
                 if (!this._isProcessingScan)
                 {
                     this._isProcessingScan = true;
                     UIManager.Execute(() =>
                     {
                         this.HandleScanResult(result);
                     });

                     await Task.Delay(1000);
                     this._isProcessingScan = false;
                 }
             });

            this.scannerFragment.DisplayAt(this, this.relScannerContainer, -1, -1, false, "SCAN_FRAGMENT");
        }

        private void DestroyScanner()
        {
            if (scannerFragment == null)
            {
                return;
            }

            // Destroy detaches the fragment from this widget before Dispose. Nulling the field
            // lets SetupScanner build a new one.
            scannerFragment.Destroy(this);
            scannerFragment.Dispose();
            scannerFragment = null;
        }

        private void HandleScanResult(ZXing.Result result)
        {
            this.HandleScannerResult(result.Text);
        }

        private void UpdateApplicationUser()
        {
            // Starts the user refresh without awaiting it.
            ApplicationUser.Update().ConfigureAwait(false);
        }

        private void HandleAdministrationButtonClicked(object sender, EventArgs e)
        {
            this.ShowAdministrationController();
        }

        private void HandleRewardsButtonClicked(object sender, EventArgs e)
        {
            this.ShowRewardsController();
        }
		
		/// <summary>
		/// Has three cases. On the first build it records the role and builds. If the role changed,
		/// it returns to the parent item. If the user is still a customer, it rebuilds the card so
		/// the QR code reflects the updated user.
		/// </summary>
		private async Task RefreshView()
		{
			if (didSetupView == false)
			{
				wasCustomer = IsCustomer;
                await this.CreateView();
				didSetupView = true;
			}
			else if (wasCustomer != IsCustomer)
			{
                // Detaches from user updates before leaving this screen so the handler no longer
                // rebuilds it.
                UnwireCustomEvents();

                // Makes the parent current and re-runs PreInitializeWidget on it so tab captions
                // and order match the new role. It then pops this child. The activity-change
                // handler finishes by navigating to the parent.
                UIManager.Execute(() => {
					AppData.CurrentItem = ApplicationItem.Parent;
					PreInitializeWidget(ApplicationItem.Parent);
					Application.OnActivityChanged += Application_OnActivityChanged;
					UIManager.PopChildInternal(ApplicationItem.Parent, false);
				});
			}
			else if (IsCustomer && wasCustomer)
			{
				// The root is checked through a weak reference with a non-zero Java handle, so a
				// view that has already been torn down is not touched.
				var reference = new GenericWeakReference<LinearLayout>(GetRootViewAs<LinearLayout>());

                if (cardview != null)
                {
                    if (reference.IsAlive && reference.TypedTarget != null && reference.TypedTarget.Handle != IntPtr.Zero)
                        reference.TypedTarget.RemoveView(cardview);

                    cardview.Destroy();
                    cardview = null;
                }

                // Cleared so CreateView does not return early. It is set again after the new card
                // is built.
                didSetupView = false;
								
				await CreateView();
                didSetupView = true;
            }
		}
				
		/// <summary>
		/// Fires once, since it unsubscribes itself, then navigates to the parent that RefreshView
		/// prepared.
		/// </summary>
		private void Application_OnActivityChanged(object sender, Application.ActivityArgs e)
		{
            this.RemoveActions();
			Application.OnActivityChanged -= Application_OnActivityChanged;
			UIManager.NavigateTo(ApplicationItem.Parent.Id, true, true);
		}
		
		public override void OnDestroyView()
		{
            UnwireCustomEvents();
            
            btnAdministration.Destroy();

            base.OnDestroyView();
		}

        /// <summary>
        /// Returns null when the service or its current application is missing. The role properties
        /// dereference it without a check.
        /// </summary>
        protected Pelvedor.DataModel.ApplicationUser ApplicationUser
        {
            get
            {
                return applicationService != null && applicationService.CurrentApplication != null ? applicationService.CurrentApplication.ApplicationUserInstance : null;
            }
        }

        protected string RewardsButtonText
        {
            // Uses the item's "RewardsButtonText" setting and falls back to the localized
            // "Rewards" when it is null or empty.
            get { return this["RewardsButtonText"].OrWhenNullOrEmpty(L.S["Rewards"]); }
        }

        protected bool IsEmployee
        {
            get
            {
                var appUserLevel = ApplicationUser.AuthorizationLevel;
                var tempUserLevel = Global.DBInt(applicationSettingsService.LoadValue("TempUserLevel", (int)Pelvedor.Environment.AuthorizationLevel.Default));

                // True if either the real level or the stored temporary level is at least
                // Employee. For example, a customer-level user with TempUserLevel set to Employee
                // counts as an employee.
                return appUserLevel >= (int)Pelvedor.Environment.AuthorizationLevel.Employee || !(tempUserLevel < (int)Pelvedor.Environment.AuthorizationLevel.Employee);
            }
        }

        protected bool IsManager
        {
            get
            {
                var appUserLevel = ApplicationUser.AuthorizationLevel;
                var tempUserLevel = Global.DBInt(applicationSettingsService.LoadValue("TempUserLevel", (int)Pelvedor.Environment.AuthorizationLevel.Default));

                return appUserLevel >= (int)Pelvedor.Environment.AuthorizationLevel.Manager || !(tempUserLevel < (int)Pelvedor.Environment.AuthorizationLevel.Manager);
            }
        }

        protected bool IsCustomer
        {
            get
            {
                // Unlike IsEmployee and IsManager, the fallback here is Guest. With nothing
                // stored, the first branch runs and the real level decides.
                var tempUserLevel = Global.DBInt(applicationSettingsService.LoadValue("TempUserLevel", (int)Pelvedor.Environment.AuthorizationLevel.Guest));

                if(Runtime.Instance.SingleAppMode || tempUserLevel == (int)Pelvedor.Environment.AuthorizationLevel.Guest)
                {
                    // In single-app mode, or when the stored level is Guest, only Default or
                    // Authorized users count as customers, and only while the temporary level is
                    // below Employee.
                    return (ApplicationUser.AuthorizationLevel == (int)Pelvedor.Environment.AuthorizationLevel.Default || ApplicationUser.AuthorizationLevel == (int)Pelvedor.Environment.AuthorizationLevel.Authorized) && tempUserLevel < (int)Pelvedor.Environment.AuthorizationLevel.Employee;
                }

                return tempUserLevel < (int)Pelvedor.Environment.AuthorizationLevel.Employee;
            }
        }

        private async void HandleLoginOrRegisterButtonClicked(object sender, EventArgs e)
        {
            // Reuses the role check with "loyaltycard"; its result is not used here.
            await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(Environment.AuthorizationLevel.Authorized, true, "loyaltycard");
        }

        /// <summary>
        /// Runs from the constructor. It throws if there is no current application, subscribes to
        /// user updates, then resolves the settings service for that application's id.
        /// </summary>
        private void InitializeServices()
        {
            // Get Application Service singleton
            applicationService = IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationService>();
            
            if (applicationService.CurrentApplication == null)
            {
                throw new InvalidOperationException("The application service does not seem to have a current application.");
            }

            WireCustomEvents();

            // Get Application Settings Service for this applicationtype
            applicationSettingsService = IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationSettingsService>(applicationService.CurrentApplication.Id);
        }

        private void HandleApplicationUserDidUpdate(object sender, EventArgs e)
        {
            // Any user update triggers a RefreshView on the UI thread.
            this.BuildView();
        }

        /// <summary>
        /// Tries the trimmed text as a bare GUID first and opens customer info. Otherwise it tries
        /// the CID/RID pattern and opens the reward details for that customer and campaign. Any
        /// other text is ignored.
        /// </summary>
        private void HandleScannerResult(string obj)
        {
            if (string.IsNullOrEmpty(obj))
            {
                return;
            }

            obj = obj.Trim();

            // A customer's QR code carries their token, so a GUID result is treated as a customer
            // id.
            var strCustomerId = Global.DBGuidNull(obj);

            if (strCustomerId != null)
            {
                var item = ApplicationItem.CreateChild(L.S["Customer info"], typeof(CCUpdateController));
                item.Arguments["CustomerId"] = strCustomerId;

                this.PlaySystemSound();
                ShowChild(item);
            }
            else if (qrInputRegex.IsMatch(obj))
            {
                // The two hex groups are parsed as GUIDs for the reward details item.
                var match = qrInputRegex.Match(obj);
                if (match != null)
                {
                    strCustomerId = Global.DBGuid(match.Groups["CustomerId"].Value);
                    var rewardId = Global.DBGuid(match.Groups["RewardId"].Value);

                    var item = ApplicationItem.CreateChild(RewardsButtonText, typeof(CCRewardDetailsController));
                    item.Arguments["CustomerApplicationUserId"] = strCustomerId;
                    item.Arguments["CampaignId"] = rewardId;

                    this.PlaySystemSound();
                    ShowChild(item);
                }

            }
        }

        /// <summary>
        /// Builds the administration child once, bound to the "InternalCCRegisteredUsers" widget,
        /// and reuses it.
        /// </summary>
        private void ShowAdministrationController()
        {
            if (administrationApplicationItem == null)
            {
                administrationApplicationItem = ApplicationItem.CreateChild(L.S["Administration"], typeof(CCAdministrationController));

                administrationApplicationItem.Widget = "InternalCCRegisteredUsers";
            }

            ShowChild(administrationApplicationItem);
        }

        /// <summary>
        /// Builds the rewards child once, bound to the "InternalRewards" widget, and reuses it.
        /// </summary>
        private void ShowRewardsController()
        {
            if (rewardsApplicationItem == null)
            {
                rewardsApplicationItem = ApplicationItem.CreateChild(RewardsButtonText, typeof(CCRewardsController));

                rewardsApplicationItem.Widget = "InternalRewards";
            }

            ShowChild(rewardsApplicationItem);
        }

        /// <summary>
        /// Writes a new TempUserLevel that flips the current view. Real employees toggle between
        /// Guest and General, and other users toggle between Employee and Guest. RefreshView then
        /// rebuilds the screen or navigates back to the parent.
        /// </summary>
        private void SwitchRole()
        {
            if (ApplicationUser.IsInRole(Pelvedor.Environment.AuthorizationLevel.Employee))
            {
                applicationSettingsService.SaveValue("TempUserLevel", IsCustomer ? (int)Pelvedor.Environment.AuthorizationLevel.Guest : (int)Pelvedor.Environment.AuthorizationLevel.General);
            }
            else
            {
                applicationSettingsService.SaveValue("TempUserLevel", IsCustomer ? (int)Pelvedor.Environment.AuthorizationLevel.Employee : (int)Pelvedor.Environment.AuthorizationLevel.Guest);
            }

			RefreshView();
		}

        /// <summary>
        /// Subscribes under cleanupLock, the same lock that UnwireCustomEvents and the view
        /// building in CreateView use.
        /// </summary>
        private void WireCustomEvents()
        {
            lock (cleanupLock)
            {
                ApplicationUser.ApplicationUserDidUpdate += HandleApplicationUserDidUpdate;
            }
        }

        private void UnwireCustomEvents()
        {
            lock (cleanupLock)
            {
                // Guards against a missing user, because this also runs from OnDestroyView.
                if (ApplicationUser != null)
                {
                    ApplicationUser.ApplicationUserDidUpdate -= HandleApplicationUserDidUpdate;
                }
            }
        }

        private void BuildView()
        {
            UIManager.Execute(async () => await this.RefreshView());
        }

        /// <summary>
        /// Gives scan feedback: a 250 ms vibration plus the notification sound.
        /// </summary>
        private void PlaySystemSound()
        {
            Utils.Vibrate(250L);
            Utils.PlayNotificationSound();
        }

        /// <summary>
        /// Converts a plain item into a tab header with a card tab and a rewards tab. An item
        /// already marked "InTabs" is returned unchanged.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public static ApplicationItem PreInitializeWidget(ApplicationItem item)
        {
            if (Global.DBBool(item["InTabs"]))
            {
                return item;
            }

            // A rewards child is created only when none exists, using the item's
            // "RewardsButtonText" or "Rewards" as the caption.
            var rewardsItem = item.Children.FirstOrDefault(k => k.ControllerType == typeof(Pelvedor.Widgets.CCRewardsController));
            if (rewardsItem == null)
            {
                rewardsItem = item.CreateChild(item["RewardsButtonText"].OrWhenNullOrEmpty(L.S["Rewards"]), typeof(Pelvedor.Widgets.CCRewardsController));
                rewardsItem.Widget = "InternalRewards";
            }
            
            var isEmployee = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.IsInRole(Pelvedor.Environment.AuthorizationLevel.Employee);
            // -1 means no temporary level is stored. In that case the real Employee role decides.
            // Otherwise the stored level overrides it, so a stored Guest makes even a real
            // employee see the customer layout.
            var tempUserLevel = Global.DBInt(AppData.Services.IApplicationSettingsService.LoadValue("TempUserLevel", -1));
            if (tempUserLevel != -1)
            {
                isEmployee = tempUserLevel >= (int)Pelvedor.Environment.AuthorizationLevel.Employee;
            }

            var cardItem = item.Children.FirstOrDefault(k => k.ControllerType == typeof(Pelvedor.Widgets.CCCardController));
            if (cardItem == null)
            {
                // The parent becomes a TabMenuHeader only when it has no card child yet.
                item.ControllerType = typeof(TabMenuHeader);
                cardItem = item.CreateChild(string.Empty, typeof(Pelvedor.Widgets.CCCardController));
            }

            // Copies the parent's settings into the card tab and marks it "InTabs", so later calls
            // return early.
            cardItem.UpdateFrom(item, true);
            cardItem.Caption = isEmployee ? L.S["Scanner"] : L.S["Card"];
            cardItem["InTabs"] = true.ToString();
            
            rewardsItem.Widget = "InternalRewards";

            // Employees see the Scanner tab first, order 0. Customers see Rewards first and Card
            // second.
            if (isEmployee)
            {
                cardItem.Order = 0;
                rewardsItem.Order = 1;
            }
            else
            {
                cardItem.Order = 1;
                rewardsItem.Order = 0;
            }

            return item;
        }
    }
}
