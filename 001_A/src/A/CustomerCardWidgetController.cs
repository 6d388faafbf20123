/*
 * Drives a widget that, depending on the user's authorization level and a stored override setting,
 * shows either a customer card with a QR code of the current user's token or, for employees, a
 * camera scanner and optionally a button to an administration page. OnShow checks the login, then
 * RefreshAsync builds the view once through BuildCardAsync and records which mode it built. Later
 * user updates or a mode toggle rerun RefreshAsync, which rebuilds the card in place or, when the
 * mode flipped, re-prepares the parent item with PreInitializeWidget. Scanned text opens child
 * pages, and cleanupLock guards the user subscription and control teardown.
 */
using Android.Widget;
using System;
using System.Text.RegularExpressions;
using System.Linq;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Widgets;
using ZXing;
using System.Threading.Tasks;

namespace A
{
    [WidgetLayout("Widgets/CustomerCard/CCCardControllerTemplate.xml")]
    [PW("KlantKaart")]
    internal sealed class CustomerCardWidgetController : BB
    {
        /// <summary>
        /// Built once and shared by every instance; HandleScan reads two named groups from each
        /// match.
        /// </summary>
        static readonly Regex ScanPattern = new Regex(HRV.W(245728), RegexOptions.Compiled);
        /// <summary>
        /// Set by RefreshAsync after a build finishes; while it is true BuildCardAsync returns at
        /// once, so RefreshAsync clears it before rebuilding.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// ShowCard as it was at the first build; RefreshAsync compares it with the current value
        /// to detect a mode switch.
        /// </summary>
        private bool _lastShowCard;

        /// <summary>
        /// Only this constructor runs InitControl, which resolves the services and subscribes to
        /// user updates; the handle-based constructor does neither.
        /// </summary>
        public CustomerCardWidgetController() : base() { InitControl(); }
        protected CustomerCardWidgetController(IntPtr Handle, Android.Runtime.JniHandleOwnership Ownership) : base(Handle, Ownership) { }

        CCCardView _cardView;

        DWButton _employeeButton;

        RelativeLayout _scannerContainer;

        YWE _scanner;
        /// <summary>
        /// Set by the outer StartScannerAsync call while the camera permission is awaited, so its
        /// recursive call skips a second check.
        /// </summary>
        bool _checkingPermission;
        PermissionsResult _cameraPermission;
        /// <summary>
        /// Debounce flag for OnScanResult, cleared one second after a result is accepted.
        /// </summary>
        bool _handlingScan;
        FQE _employeeItem;
        FQE _searchItem;
        Pelvedor.Services.IApplicationService _sessionManager;
        Pelvedor.Services.IApplicationSettingsService _settings;
        DWButton _loginButton;
        DWLinearLayout _container;
        /// <summary>
        /// Serializes the user-event subscription changes and the teardown and rebuild of controls
        /// in BuildCardAsync.
        /// </summary>
        readonly object cleanupLock = new object();

        /// <summary>
        /// Removing LoginClick before adding it keeps repeated setup calls from attaching the
        /// handler twice.
        /// </summary>
        protected override void AMSetupControls()
        {
            base.AMSetupControls();
            _container = FindControl<DWLinearLayout>(HRV.W(245266));
            var button = this.FindControl<DWButton>(HRV.W(100513));
            if (button != null) {
                _loginButton = button;
                _loginButton.KGE -= LoginClick;
                _loginButton.KGE += LoginClick;
            }
        }

        /// <summary>
        /// Detaches the template container and the login handler so the card or employee button
        /// built next replaces the template content.
        /// </summary>
        private void UnloadControls()
        {
            if (_container != null) {
                var control = _container.RemoveFromParent();
                _container = null;
            }
            if (_loginButton != null) {
                _loginButton.KGE -= LoginClick;
                _loginButton = null;
            }
        }

        /// <summary>
        /// Builds one mode: the card view followed by its QR code, or for employees the optional
        /// admin button plus the scanner; does nothing once _isLoaded is set.
        /// </summary>
        private async Task BuildCardAsync()
        {
            if (_isLoaded) {
                return;
            }
            if (ShowCard) {
                lock (cleanupLock) {
                    UnloadControls();
                    // Width -1 and height -2 are Android's MATCH_PARENT and WRAP_CONTENT, so the
                    // card spans the root layout horizontally.
                    var layoutParams = new LinearLayout.LayoutParams(-1, -2);
                    layoutParams.SetMargins(10, 10, 10, 10);
                    _cardView = new CCCardView(Context);
                    _cardView.LayoutParameters = layoutParams;
                    AndroidExtensions.NotDestroyed<LinearLayout>(GetRootViewAs<LinearLayout>(false), AddCardView);
                }
                // Runs outside the lock; _cardView was just assigned, so ShowQrCode renders
                // instead of starting another build.
                ShowQrCode();
            }
            else if (IsEmployee) {
                lock (cleanupLock) {
                    UnloadControls();
                    if (IsEmployeePlus) {
                        var layoutParams = new LinearLayout.LayoutParams(-1, -2);
                        layoutParams.SetMargins(10, 10, 10, 10);
                        _employeeButton = new DWButton(Context, ApplicationItem.Style);
                        _employeeButton.LayoutParameters = layoutParams;
                        var textView = AndroidExtensions.ajh(_employeeButton, KV.J[HRV.W(187176)], false);
                        _employeeButton.KGE += EmployeeButtonClick;
                        AndroidExtensions.NotDestroyed<LinearLayout>(GetRootViewAs<LinearLayout>(false), AddEmployeeButton);
                    }
                }
                // The scanner starts for every employee, not only those passing IsEmployeePlus;
                // the task is not awaited.
                var scanner = StartScannerAsync();
            }
        }

        public override async void OnShow()
        {
            base.OnShow();
            ShowButtons();
            ShowActivityIndicator(null);
            // The else branch runs whenever the view is already loaded, whatever the login result.
            var loggedIn = await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(Pelvedor.Environment.AuthorizationLevel.Authorized, true, HRV.W(45286));
            HideActivityIndicator();
            if (loggedIn && !_isLoaded) {
                CurrentUser.Update().ConfigureAwait(false);
                await RefreshAsync();
            }
            else if (_isLoaded) {
                if (IsEmployee) {
                    await StartScannerAsync();
                }
                CurrentUser.Update().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Action bar buttons and the scanner are released on every hide; OnShow adds the buttons
        /// again and restarts the scanner for employees.
        /// </summary>
        public override void OnHide()
        {
            RemoveButtons();
            RemoveScanner();
            base.OnHide();
        }

        /// <summary>
        /// Card mode adds a reload button in single-app mode and a switch button otherwise;
        /// employee mode adds a switch button only outside single-app mode.
        /// </summary>
        private void ShowButtons()
        {
            if (ShowCard) {
                if (Runtime.Instance.SingleAppMode) {
                    var reloadButton = AMActionBar.AddButton(KV.J[HRV.W(233256)], ReloadUserClick);
                    return;
                }
                var switchButton = AMActionBar.AddButton(KV.J[HRV.W(245295)], SwitchModeClick);
                return;
            }
            if (IsEmployee) {
                if (!Runtime.Instance.SingleAppMode) {
                    var switchButton = AMActionBar.AddButton(KV.J[HRV.W(245312)], SwitchModeClick);
                }
            }
        }

        /// <summary>
        /// All three captions are removed whichever of them ShowButtons added.
        /// </summary>
        private void RemoveButtons()
        {
            var hide = AMActionBar.RemoveButton(KV.J[HRV.W(245295)]);
            var hide1 = AMActionBar.RemoveButton(KV.J[HRV.W(245312)]);
            var hide2 = AMActionBar.RemoveButton(KV.J[HRV.W(233256)]);
        }

        /// <summary>
        /// OnHide runs first so the old mode's buttons and scanner are gone before ToggleMode
        /// stores the new override and refreshes.
        /// </summary>
        private void SwitchModeClick()
        {
            OnHide();
            ToggleMode();
        }

        /// <summary>
        /// Without a card view it starts BuildCardAsync, not awaited, and returns; otherwise it
        /// renders CurrentUser.Token as a 200 by 200 QR bitmap into the card.
        /// </summary>
        private void ShowQrCode()
        {
            if (_cardView == null) {
                var build = BuildCardAsync();
                return;
            }
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new ZXing.Common.EncodingOptions
                {
                    Width = 200,
                    Height = 200
                },
                Renderer = new ZXing.Rendering.BitmapRenderer()
            };
            var qrCodeBitmap = barcodeWriter.Write(CurrentUser.Token);
            _cardView.UpdateQRCodeImage(qrCodeBitmap);
        }

        /// <summary>
        /// The first call creates the weighted scanner container at index 0 of the root layout,
        /// sets _checkingPermission, awaits the camera check and calls itself. The inner call skips
        /// the check, clears the flag when a permission result exists and calls ShowScanner while
        /// _scanner is null. When the outer call resumes, a granted scanner already exists, so it
        /// is not shown twice.
        /// </summary>
        private async Task StartScannerAsync()
        {
            if (_scannerContainer == null) {
                _scannerContainer = new RelativeLayout(Context);
                _scannerContainer.LayoutParameters = new LinearLayout.LayoutParams(-1, -1)
                {
                    Weight = 1f,
                    BottomMargin = 50,
                    RightMargin = 50,
                    TopMargin = 50,
                    LeftMargin = 50
                };
                _scannerContainer.Id = 12382;
                GetRootViewAs<LinearLayout>(false).AddView(_scannerContainer, 0);
            }
            if (!_checkingPermission) {
                _checkingPermission = true;
                _cameraPermission = await PermissionsManager.CheckPermissionAsync(Permissions.Camera, null);
                await StartScannerAsync();
            }
            if (_cameraPermission != null) {
                _checkingPermission = false;
            }
            if (_scanner == null) {
                ShowScanner();
            }
        }

        /// <summary>
        /// Only a result with every permission granted creates and displays the scanner inside
        /// _scannerContainer.
        /// </summary>
        private void ShowScanner()
        {
            if (_cameraPermission == null || !_cameraPermission.AllGranted) {
                return;
            }
            _scanner = new YWE(OnScanResult, null, true);
            var result = _scanner.DisplayAt(this, _scannerContainer, -1, -1, false, HRV.W(245329));
        }

        /// <summary>
        /// Destroys and disposes the scanner and clears the field so the next StartScannerAsync
        /// creates a new one; the container stays in the layout.
        /// </summary>
        private void RemoveScanner()
        {
            if (_scanner == null) {
                return;
            }
            _scanner.Destroy(this, -1, -1);
            _scanner.Dispose();
            _scanner = null;
        }

        private void OnScanned(Result result)
        {
            HandleScan(result.Text);
        }

        private void ReloadUserClick()
        {
            CurrentUser.Update().ConfigureAwait(false);
        }

        private void EmployeeButtonClick(object sender, EventArgs e) => GoToEmployeePage();

        private void SearchButtonClick(object sender, EventArgs e) => GoToSearch();

        /// <summary>
        /// First call: records ShowCard and builds. When ShowCard has changed since that build, it
        /// unsubscribes and hands ReinitializeParent to HM.RE, leaving _isLoaded true. When both
        /// the recorded and current values show the card, the old card view is removed and
        /// destroyed and the card is rebuilt. Employee mode with no change does nothing.
        /// </summary>
        private async Task RefreshAsync()
        {
            if (!_isLoaded) {
                _lastShowCard = ShowCard;
                await BuildCardAsync();
                _isLoaded = true;
                return;
            }
            if (_lastShowCard != ShowCard) {
                UnsubscribeUser();
                HM.RE(ReinitializeParent);
                return;
            }
            if (!ShowCard || !_lastShowCard) {
                return;
            }
            // The weak reference and handle check keep RemoveView off a root layout whose native
            // view is gone.
            var layout = new GenericWeakReference<LinearLayout>(GetRootViewAs<LinearLayout>(false));
            if (_cardView != null) {
                if (layout.IsAlive && layout.TypedTarget != null && layout.TypedTarget.Handle != IntPtr.Zero) {
                    layout.TypedTarget.RemoveView(_cardView);
                }
                AndroidExtensions.Destroy(_cardView);
                _cardView = null;
            }
            _isLoaded = false;
            await BuildCardAsync();
            _isLoaded = true;
        }

        /// <summary>
        /// Handles a single activity change: it unsubscribes itself before passing the parent's id
        /// to HM.RE.
        /// </summary>
        private void OnNavigated(object sender, global::Pelvedor.Application.ActivityArgs e)
        {
            RemoveButtons();
            global::Pelvedor.Application.OnActivityChanged -= OnNavigated;
            HM.RE(ApplicationItem.Parent.Id, true, true);
        }

        public override void OnDestroyView()
        {
            UnsubscribeUser();
            AndroidExtensions.Destroy(_employeeButton);
            base.OnDestroyView();
        }

        /// <summary>
        /// Null when the session manager or its current application is null; IsEmployee,
        /// IsEmployeePlus and ShowCard use it without a null check.
        /// </summary>
        protected ApplicationUser CurrentUser => _sessionManager?.CurrentApplication?.ApplicationUserInstance;

        protected string SearchCaption => this[HRV.W(245356)].OrWhenNullOrEmpty(KV.J[HRV.W(245391)]);

        /// <summary>
        /// True when the user's level is at least 20 or the stored override is at least 20; a
        /// missing setting defaults to 1. Example: level 10 with override 1 gives false, and with
        /// override 20 gives true.
        /// </summary>
        protected bool IsEmployee
        {
            get
            {
                var authLevelOverride = HW.aen(_settings.LoadValue(HRV.W(245406), 1));
                return CurrentUser.AuthorizationLevel >= 20 || !(authLevelOverride < 20);
            }
        }

        /// <summary>
        /// Same rule as IsEmployee with a threshold of 25; it decides whether the admin button is
        /// added.
        /// </summary>
        protected bool IsEmployeePlus
        {
            get
            {
                var authLevelOverride = HW.aen(_settings.LoadValue(HRV.W(245406), 1));
                return CurrentUser.AuthorizationLevel >= 25 || !(authLevelOverride < 25);
            }
        }

        /// <summary>
        /// A missing override defaults to -1. In single-app mode, or with no override, only levels
        /// 1 and 10 see the card, and only while the override is below 20. Otherwise the override
        /// alone decides: 10 shows the card and 20 hides it.
        /// </summary>
        protected bool ShowCard
        {
            get
            {
                var authLevelOverride = HW.aen(_settings.LoadValue(HRV.W(245406), -1));
                if (Runtime.Instance.SingleAppMode || authLevelOverride == -1) {
                    if (CurrentUser.AuthorizationLevel == 1 || CurrentUser.AuthorizationLevel == 10) {
                        return authLevelOverride < 20;
                    }
                    return false;
                }
                return authLevelOverride < 20;
            }
        }

        private async void LoginClick(object sender, EventArgs e)
        {
            var loggedIn = await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(Pelvedor.Environment.AuthorizationLevel.Authorized, true, HRV.W(249768));
        }

        /// <summary>
        /// Throws when no application is current; SubscribeUser runs before _settings is resolved
        /// and needs CurrentUser.
        /// </summary>
        private void InitControl()
        {
            _sessionManager = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationService>();
            if (_sessionManager.CurrentApplication == null) {
                throw (new InvalidOperationException(HRV.W(245433)));
            }
            SubscribeUser();
            _settings = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationSettingsService>(_sessionManager.CurrentApplication.Id);
        }

        private void OnUserChanged(object sender, EventArgs e)
        {
            ScheduleRefresh();
        }

        /// <summary>
        /// Null or empty input is ignored. Trimmed text that HW.aem accepts opens the update page
        /// with that value as its argument. Otherwise, a ScanPattern match passes both groups
        /// through HW.ael and opens the reward details page. Feedback plays before navigation, and
        /// unmatched text does nothing.
        /// </summary>
        void HandleScan(string input)
        {
            if (string.IsNullOrEmpty(input)) {
                return;
            }
            input = input.Trim();

            var guid = HW.aem(input);
            if (guid != null) {
                var options = ApplicationItem.CreateChild(KV.J[HRV.W(244902)], typeof(Pelvedor.Widgets.CCUpdateController), true, null);
                options.Arguments[HRV.W(244980)] = guid;
                ScanFeedback();
                ShowChild(options, true);
            }
            else if (ScanPattern.IsMatch(input)) {
                var match = ScanPattern.Match(input);
                if (match != null) {
                    guid = HW.ael(match.Groups[HRV.W(244980)].Value);
                    var asset = HW.ael(match.Groups[HRV.W(245571)].Value);
                    var options = ApplicationItem.CreateChild(SearchCaption, typeof(Pelvedor.Widgets.CCRewardDetailsController), true, null);
                    options.Arguments[HRV.W(245588)] = guid;
                    options.Arguments[HRV.W(245639)] = asset;
                    ScanFeedback();
                    ShowChild(options, true);
                }
            }
        }

        /// <summary>
        /// The child item is created on first use and reused after that; GoToSearch does the same
        /// for the search item.
        /// </summary>
        private void GoToEmployeePage()
        {
            if (_employeeItem == null) {
                _employeeItem = ApplicationItem.CreateChild(KV.J[HRV.W(187176)], typeof(Pelvedor.Widgets.CCAdministrationController), true, null);
                _employeeItem.Widget = HRV.W(187205);
            }
            ShowChild(_employeeItem, true);
        }

        private void GoToSearch()
        {
            if (_searchItem == null) {
                _searchItem = ApplicationItem.CreateChild(SearchCaption, typeof(Pelvedor.Widgets.CCRewardsController), true, null);
                _searchItem.Widget = HRV.W(245660);
            }
            ShowChild(_searchItem, true);
        }

        /// <summary>
        /// Employees viewing the card store -1, which clears the override, and otherwise store 10;
        /// other users store 20 from card mode and -1 otherwise. Example: a customer outside
        /// single-app mode stores 20, ShowCard becomes false, and RefreshAsync sees the mode
        /// switch.
        /// </summary>
        private void ToggleMode()
        {
            if (CurrentUser.IsInRole(Pelvedor.Environment.AuthorizationLevel.Employee)) {
                _settings.SaveValue(HRV.W(245406), ShowCard ? -1 : 10);
            }
            else {
                _settings.SaveValue(HRV.W(245406), ShowCard ? 20 : -1);
            }
            var refresh = RefreshAsync();
        }

        private void SubscribeUser()
        {
            lock (cleanupLock) {
                CurrentUser.ApplicationUserDidUpdate += OnUserChanged;
            }
        }

        private void UnsubscribeUser()
        {
            lock (cleanupLock) {
                if (CurrentUser != null) {
                    CurrentUser.ApplicationUserDidUpdate -= OnUserChanged;
                }
            }
        }

        private void ScheduleRefresh()
        {
            HM.RE(RefreshOnMainThread);
        }

        private void ScanFeedback()
        {
            Utils.Vibrate(250L);
            Utils.PlayNotificationSound();
        }

        /// <summary>
        /// Static preparation of a parent item. It returns early when the flag on the item passes
        /// HW.H. Otherwise it makes sure a search child and a card child exist, turning the item
        /// into a TabMenuHeader when it has to create the card. The role check can be overridden by
        /// a stored value (20 or more means employee), and that decides the card caption and puts
        /// the card first for employees.
        /// </summary>
        public static FQE PreInitializeWidget(FQE item)
        {
            if (HW.H(item[HRV.W(245691)])) {
                return item;
            }
            var search = item.Children.FirstOrDefault(x => x.ControllerType == typeof(Pelvedor.Widgets.CCRewardsController));
            if (search == null) {
                search = item.CreateChild(item[HRV.W(245356)].OrWhenNullOrEmpty(KV.J[HRV.W(245391)]), typeof(Pelvedor.Widgets.CCRewardsController));
                search.Widget = HRV.W(245660);
            }

            var isEmployee = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.IsInRole(Pelvedor.Environment.AuthorizationLevel.Employee);

            var authLevelOverride = HW.aen(AppData.Services.IApplicationSettingsService.LoadValue(HRV.W(245406), -1));
            if (authLevelOverride != -1) {
                isEmployee = authLevelOverride >= 20;
            }

            var card = item.Children.FirstOrDefault(x => x.ControllerType == typeof(CustomerCardWidgetController));
            if (card == null) {
                item.ControllerType = typeof(Pelvedor.TabMenuHeader);
                card = item.CreateChild(string.Empty, typeof(CustomerCardWidgetController));
            }
            var py = card.UpdateFrom(item, true, false, true);
            card.Caption = isEmployee ? KV.J[HRV.W(245713)] : KV.J[HRV.W(245704)];

            card[HRV.W(245691)] = true.ToString();

            search.Widget = HRV.W(245660);
            if (isEmployee) {
                card.Order = 0;
                search.Order = 1;
            }
            else {
                card.Order = 1;
                search.Order = 0;
            }

            return item;
        }

        private void AddCardView(LinearLayout parent)
        {
            parent.AddView(_cardView);
        }

        private void AddEmployeeButton(LinearLayout parent)
        {
            parent.AddView(_employeeButton);
        }

        /// <summary>
        /// Accepts at most one result per second; later results are dropped until the delay clears
        /// _handlingScan, and OnScanned is passed to HM.RE.
        /// </summary>
        private async void OnScanResult(Result result)
        {
            if (_handlingScan) {
                return;
            }
            _handlingScan = true;
            HM.RE(() => OnScanned(result));
            await Task.Delay(1000);
            _handlingScan = false;
        }

        /// <summary>
        /// OnNavigated is subscribed before the child is popped, so the resulting activity change
        /// reaches it.
        /// </summary>
        private void ReinitializeParent()
        {
            AppData.CurrentItem = ApplicationItem.Parent;
            var item = PreInitializeWidget(ApplicationItem.Parent);
            global::Pelvedor.Application.OnActivityChanged += OnNavigated;
            var reloaded = UIManager.PopChildInternal(ApplicationItem.Parent, false);
        }

        /// <summary>
        /// Async void wrapper that lets RefreshAsync be passed to HM.RE as a parameterless
        /// callback.
        /// </summary>
        private async void RefreshOnMainThread()
        {
            await RefreshAsync();
        }
    }
}
