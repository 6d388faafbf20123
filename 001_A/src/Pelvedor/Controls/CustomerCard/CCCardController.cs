/*
 * Drives a customer card widget that works in one of two modes, picked from the user's
 * authorization level and a per-session employee-level setting. In scan-to-earn mode it shows the
 * user's token as a QR code; in editor mode it hosts a camera barcode scanner and can add a button
 * that opens a scan page. The fields ContentInitialized and WasScanningCardToEarn record which
 * mode was built, so that UpdateContentAsync can rebuild the card, or reload the parent item
 * through PreInitializeWidget when the mode flips. Scanned text is parsed by CheckAccessToken and
 * opens a search or result child item.
 */
using Pages;
using Pelvedor.Controls.ActionBar;
using Pelvedor.IoC;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.Widgets;
using Pelvedor.DataModel;

using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace Pelvedor.Controls.CustomerCard
{
  /// <summary>
  /// Template to display the CustomerCard application item.
  /// </summary>
  [WidgetName("KlantKaart")]
  [WidgetTemplate("Widgets/CustomerCard/CCCardControllerTemplate.xml")]
  internal sealed class CCCardController : WidgetControllerBase
  {        
    #region Static members

    /// <summary>
    /// Compiled once and shared by all instances; CheckAccessToken reads two named groups from its
    /// matches and turns each into a Guid.
    /// </summary>
    private static readonly Regex AccessTokenRegex = new Regex(StringTable.Get(177354), RegexOptions.Compiled);

    #endregion

    #region Fields

    /// <summary>
    /// Set only by UpdateContentAsync after CreateContentAsync finishes, and CreateContentAsync
    /// does nothing while it is true, so a rebuild must clear it first.
    /// </summary>
    private bool ContentInitialized;
    /// <summary>
    /// Mode captured when content was last built; UpdateContentAsync compares it with the current
    /// mode to decide between a rebuild and a full reload.
    /// </summary>
    private bool WasScanningCardToEarn;
    private CCCardView CustomerCardWidget;
    private DWButton ScanButton;
    private RelativeLayout FragmentContainerRelativeLayout;
    private BarcodeScannerFragment BarcodeScannerFragment;
    /// <summary>
    /// Marks a camera permission request in progress, so the nested call in InitializeScannerAsync
    /// skips a second request.
    /// </summary>
    private bool CheckingPermissions;
    private PermissionsResult PermissionsCheckResult;
    /// <summary>
    /// Gate set by OnBarcodeScanned for one second so repeated frames of the same code are ignored.
    /// </summary>
    private bool ProcessingScan;
    /// <summary>
    /// Child items are created on first use and then reused, so repeated clicks do not add more
    /// children.
    /// </summary>
    private AppItem ScanItem;
    private AppItem SendCardItem;
    private UserViewModel ViewModel;
    private UserSettings Settings;
    private DWButton TemplateButton;
    private WidgetHeader TemplateHeader;

    #endregion

    #region Initialization

    public CCCardController() : base()
    {
      // Runs in the constructor so User and Settings are available before any mode property is
      // read.
      this.InitializeViewModel();
    }

    protected CCCardController(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    protected override void OnTemplateLoaded()
    {
      base.OnTemplateLoaded();

      this.TemplateHeader = this.RequestWidget<WidgetHeader>(StringTable.Get(176812));

      var templateButton = this.RequestWidget<DWButton>(StringTable.Get(162409));

      if (templateButton != null)
      {
        this.TemplateButton = templateButton;
        // Removing the handler before adding it keeps one subscription even if the template is
        // loaded more than once.
        this.TemplateButton.Clicked -= this.TemplateButton_Clicked;
        this.TemplateButton.Clicked += this.TemplateButton_Clicked;
      }
    }

    /// <summary>
    /// Called before real content is built, so the header is detached from its parent and the
    /// button stops forwarding clicks.
    /// </summary>
    private void ReleaseTemplateWidgets()
    {
      if (this.TemplateHeader != null)
      {
        var _ = AndroidExtensions.RemoveFromParent(this.TemplateHeader);
        this.TemplateHeader = null;
      }

      if (this.TemplateButton != null)
      {
        this.TemplateButton.Clicked -= this.TemplateButton_Clicked;
        this.TemplateButton = null;
      }
    }
    
    #endregion

    #region Widget creation

    /// <summary>
    /// Builds content for the current mode once; the ContentInitialized guard makes repeat calls
    /// no-ops until UpdateContentAsync clears it.
    /// </summary>
    private async Task CreateContentAsync()
    {
      if (this.ContentInitialized)
        return;

      if (this.IsScanningCardToEarn)
      {
        lock (this.SyncRoot)
        {
          this.ReleaseTemplateWidgets();

          var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
          layoutParams.SetMargins(10, 10, 10, 10);

          this.CustomerCardWidget = new CCCardView(this.AppCompatActivity);
          this.CustomerCardWidget.LayoutParameters = layoutParams;

          var hostControl = this.RequestWidget<LinearLayout>(false);

          // We add it delayed to avoid the widget being shown if it takes some time to load
          AndroidExtensions.NotDestroyed(hostControl, this.AddScanEditorControl);
        }

        // ShowCard runs after the widget is assigned, so it renders the QR code instead of calling
        // back here.
        this.ShowCard();
      }
      else if (this.CanEditCard)
      {
        lock (this.SyncRoot)
        {
          this.ReleaseTemplateWidgets();

          // Only users who can scan to earn get the scan button; every editor still gets the
          // scanner started below.
          if (this.CanScanCardToEarn)
          {
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.SetMargins(10, 10, 10, 10);

            this.ScanButton = new DWButton(this.AppCompatActivity, this.ApplicationItem.Theme);
            this.ScanButton.LayoutParameters = layoutParams;

            AndroidExtensions.SetTextSafe(this.ScanButton, Translations.Current[StringTable.Get(177206)], false);

            this.ScanButton.Clicked += this.ScanButton_Clicked;

            var hostControl = this.RequestWidget<LinearLayout>(false);

            // We add it delayed to avoid the widget being shown if it takes some time to load
            AndroidExtensions.NotDestroyed(hostControl, this.AddSendCardEditorControl);
          }
        }

        // Started without awaiting, so content creation returns before the permission prompt is
        // answered.
        var _ = this.InitializeScannerAsync();
      }
    }

    /// <summary>
    /// Checks authorization while a busy indicator shows, then builds content the first time, or
    /// just restarts the scanner and refreshes the user when content exists. If the user is not
    /// authorized and nothing was built, the page stays empty.
    /// </summary>
    public override async void OnCreate()
    {      
      base.OnCreate();

      this.InitializeActionBar();
      this.ShowActivityIndicator(null);

      var authorized = await ApplicationManager.Instance.CurrentUser.CheckAuthorizationAsync(UserRoles.AuthorizationLevel.Authorized, true);

      this.HideActivityIndicator();

      if (authorized && !this.ContentInitialized)
      {
        // User refresh is not awaited; its Changed event later leads back to UpdateContentAsync
        // through HandleUserApplicationItemRefresh.
        var _ = this.User.RefreshAsync().ConfigureAwait(false);

        await this.UpdateContentAsync();
      }
      else if (this.ContentInitialized)
      {
        if (this.CanEditCard)
          await this.InitializeScannerAsync();

        var _ = this.User.RefreshAsync().ConfigureAwait(false);
      }
    }

    public override void OnDeactivate()
    {
      // Removing the scanner releases the camera fragment; InitializeScannerAsync creates a fresh
      // one on the next activation.
      this.RemoveActionBarButtons();
      this.RemoveScanner();

      base.OnDeactivate();
    }

    /// <summary>
    /// Scan-to-earn mode gets a refresh button in single-app mode and a switch button otherwise;
    /// editors get a switch button only outside single-app mode.
    /// </summary>
    private void InitializeActionBar()
    {
      if (this.IsScanningCardToEarn)
      {
        if (PelvedorSystem.Instance.SingleAppMode)
        {
          AMActionBar.AddButton(Translations.Current[StringTable.Get(132000)], this.RefreshUser);
          return;
        }

        AMActionBar.AddButton(Translations.Current[StringTable.Get(176841)], this.SwitchMode);
        return;
      }

      if (this.CanEditCard)
      {
        if (!PelvedorSystem.Instance.SingleAppMode)
          AMActionBar.AddButton(Translations.Current[StringTable.Get(176858)], this.SwitchMode);
      }
    }

    /// <summary>
    /// Buttons are identified by their translated caption, so all three are removed whatever mode
    /// added them.
    /// </summary>
    private void RemoveActionBarButtons()
    {
      AMActionBar.RemoveButton(Translations.Current[StringTable.Get(176841)]);
      AMActionBar.RemoveButton(Translations.Current[StringTable.Get(176858)]);
      AMActionBar.RemoveButton(Translations.Current[StringTable.Get(132000)]);
    }

    /// <summary>
    /// Deactivating first tears down the buttons and scanner of the old mode before the setting
    /// changes.
    /// </summary>
    private void SwitchMode()
    {
      this.OnDeactivate();
      this.ToggleEditorMode();
    }

    private void ShowCard()
    {
      // Without a widget this starts content creation and returns; CreateContentAsync then calls
      // ShowCard again once the widget exists.
      if (this.CustomerCardWidget == null)
      {
        var _ = this.CreateContentAsync();
        return;
      }

      var barcodeWriter = new BarcodeWriter
      {
        Format = BarcodeFormat.QR_CODE,
        Options = new EncodingOptions
        {
          Width = 200,
          Height = 200
        },
        Renderer = new BitmapRenderer()
      };

      this.CustomerCardWidget.UpdateQRCodeImage(barcodeWriter.Write(this.User.Token));
    }

    /// <summary>
    /// Creates the fragment container once and inserts it at position 0 of the host layout with
    /// weight 1 and 50-pixel margins. On the first pass it awaits the camera permission and then
    /// calls itself. The nested call skips the request, clears CheckingPermissions and starts the
    /// scanner, so when the outer call resumes the fragment already exists.
    /// </summary>
    private async Task InitializeScannerAsync()
    {
      if (this.FragmentContainerRelativeLayout == null)
      {
        this.FragmentContainerRelativeLayout = new RelativeLayout(this.AppCompatActivity);

        var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        layoutParams.Weight = 1f;
        layoutParams.BottomMargin = 50;
        layoutParams.RightMargin = 50;
        layoutParams.TopMargin = 50;
        layoutParams.LeftMargin = 50;

        this.FragmentContainerRelativeLayout.LayoutParameters = layoutParams;
        this.FragmentContainerRelativeLayout.Id = 12382;

        this.RequestWidget<LinearLayout>(false).AddView(this.FragmentContainerRelativeLayout, 0);
      }

      if (!this.CheckingPermissions)
      {
        this.CheckingPermissions = true;

        this.PermissionsCheckResult = await PermissionsManager.CheckPermissionAsync(Permissions.Camera, null);

        await this.InitializeScannerAsync();
      }

      if (this.PermissionsCheckResult != null)
      {
        this.CheckingPermissions = false;
      }

      if (this.BarcodeScannerFragment == null)
      {
        this.StartScanner();
      }
    }

    /// <summary>
    /// Without a result in which all permissions are granted, no scanner is shown and nothing
    /// retries here.
    /// </summary>
    private void StartScanner()
    {
      if (this.PermissionsCheckResult == null || !this.PermissionsCheckResult.AllGranted)
        return;

      this.BarcodeScannerFragment = new BarcodeScannerFragment(this.OnBarcodeScanned, null, true);

      var _ = AndroidExtensions.DisplayAt(this.BarcodeScannerFragment, this, this.FragmentContainerRelativeLayout, -1, -1, false, StringTable.Get(176875));
    }

    private void RemoveScanner()
    {
      if (this.BarcodeScannerFragment == null)
        return;

      AndroidExtensions.Destroy(this.BarcodeScannerFragment, this, -1, -1);
      this.BarcodeScannerFragment.Dispose();
      this.BarcodeScannerFragment = null;
    }

    /// <summary>
    /// Check the accesstoken that was scanned to redirect to the right page
    /// </summary>
    /// <param name="result"></param>
    private void CheckAccessToken(ZXing.Result result)
    {
      this.CheckAccessToken(result.Text);
    }

    /// <summary>
    /// Input is trimmed first. A bare Guid opens a search child with that id, while a string
    /// matching AccessTokenRegex opens a result child with two Guid arguments taken from its
    /// groups. Any other text is ignored and gives no scan feedback.
    /// </summary>
    private void CheckAccessToken(string accessToken)
    {
      if (string.IsNullOrEmpty(accessToken))
        return;

      accessToken = accessToken.Trim();

      var guid = ValueConverter.ToNullableGuid(accessToken);

      if (guid.HasValue)
      {
        var _ = this.ApplicationItem.CreateChild(Translations.Current[StringTable.Get(176436)], typeof(CCCardSearchController), true, null);

        _.Arguments[StringTable.Get(176514)] = guid;

        this.SignalScanSuccess();
        // The second argument passed here is the same in every HandleAction call in this class.
        this.HandleAction(_, true); // User was redirected by their phone
        return;
      }

      if (AccessTokenRegex.IsMatch(accessToken))
      {
        var _ = AccessTokenRegex.Match(accessToken);

        if (_ != null)
        {
          guid = ValueConverter.ToGuid(_.Groups[StringTable.Get(176514)].Value);
          var token = ValueConverter.ToGuid(_.Groups[StringTable.Get(177117)].Value);

          var __ = this.ApplicationItem.CreateChild(this.CardCaption, typeof(CCResultController), true, null);
          __.Arguments[StringTable.Get(177134)] = guid;
          __.Arguments[StringTable.Get(177185)] = token;

          this.SignalScanSuccess();
          this.HandleAction(__, true); // User was redirected by their phone
        }
      }
    }

    /// <summary>
    /// Handles a scanned barcode and blocks further scans for one second
    /// </summary>
    private async void OnBarcodeScanned(ZXing.Result result)
    {
      if (this.ProcessingScan)
        return;

      this.ProcessingScan = true;

      // The token is handled on the UI thread because it creates child items and navigates.
      AppHost.RunOnUiThread(() => this.CheckAccessToken(result));

      // ProcessingScan stays true for this second, so for example a code held in front of the
      // camera is acted on only once.
      await Task.Delay(1000);

      this.ProcessingScan = false;
    }

    private void SignalScanSuccess()
    {
      ScanFeedback.Vibrate(250L);
      ScanFeedback.Beep();
    }

    private void RefreshUser()
    {
      var _ = this.User.RefreshAsync().ConfigureAwait(false);
    }

    private void ScanButton_Clicked(object sender, EventArgs e)
    {      
      this.OpenScanPage();
    }

    private void SendCardButton_Clicked(object sender, EventArgs e)
    {
      this.OpenSendCardPage();
    }

    /// <summary>
    /// Clicking the placeholder button only re-runs the authorization check; content appears later
    /// through OnCreate or a user change.
    /// </summary>
    private async void TemplateButton_Clicked(object sender, EventArgs e)
    {
      await ApplicationManager.Instance.CurrentUser.CheckAuthorizationAsync(UserRoles.AuthorizationLevel.Authorized, true);
    }
    #endregion

    #region Widget Destruction

    public override void OnDestroyView()
    {
      // The ApplicationUser event handler must be removed, as ApplicationUser lives
      // outside of the App Controller scope.
      this.UntrackApplicationUser();      
      AndroidExtensions.ReleaseView(this.ScanButton);

      base.OnDestroyView();
    }

    #endregion

    #region Private properties

    /// <summary>
    /// Null when there is no view model or session; the mode properties below read User without a
    /// null check.
    /// </summary>
    protected ApplicationUser User
    {
      get
      {
        if (this.ViewModel != null && this.ViewModel.Session != null)
          return this.ViewModel.Session.ApplicationUserInstance;

        return null;
      }
    }

    protected String CardCaption
    {
      get
      {
        return StringExtensions.ValueOrDefault(this[StringTable.Get(176902)], Translations.Current[StringTable.Get(176937)]);
      }
    }

    /// <summary>
    /// Editor rights come from either source: for example, a user level of 10 with a setting of 20
    /// gives true. An unset setting counts as 1.
    /// </summary>
    protected Boolean CanEditCard
    {
      get
      {
        var employeeLevel = ValueConverter.ToInt32(this.Settings.GetValue(StringTable.Get(176952), 1));

        return this.User.AuthorizationLevel >= 20 || employeeLevel >= 20;
      }
    }

    /// <summary>
    /// Same rule as CanEditCard with a threshold of 25; for example, a setting of 25 makes both
    /// properties true.
    /// </summary>
    protected Boolean CanScanCardToEarn
    {
      get
      {
        var employeeLevel = ValueConverter.ToInt32(this.Settings.GetValue(StringTable.Get(176952), 1));

        return this.User.AuthorizationLevel >= 25 || employeeLevel >= 25;
      }
    }

    /// <summary>
    /// An unset setting reads as -1 here, unlike the default of 1 above. In single-app mode, or
    /// with no setting, only users at level 1 or 10 scan to earn. Otherwise the setting alone
    /// decides: 10 gives true, while 20 gives false.
    /// </summary>
    protected Boolean IsScanningCardToEarn
    {
      get
      {
        var employeeLevel = ValueConverter.ToInt32(this.Settings.GetValue(StringTable.Get(176952), -1));

        if (PelvedorSystem.Instance.SingleAppMode || employeeLevel == -1)
        {
          if (this.User.AuthorizationLevel == 1 || this.User.AuthorizationLevel == 10)
          {
            return employeeLevel < 20;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return employeeLevel < 20;
        }                
      }
    }

    #endregion

    #region Events handling

    private void HandleUserApplicationItemRefresh(object sender, EventArgs eventArgs)
    {
      this.ScheduleContentUpdate();
    }

    /// <summary>
    /// Posts the update to the UI thread because Changed may be raised from another thread.
    /// </summary>
    private void ScheduleContentUpdate()
    {
      AppHost.RunOnUiThread(this.UpdateContent);
    }

    private async void UpdateContent()
    {
      await this.UpdateContentAsync();
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself, then asks for the parent item's data to be
    /// reloaded once the reinitialized controller has loaded.
    /// </summary>
    private void Controller_Initialized(object sender, ApplicationEvents.LoadedEventArgs e)
    {
      this.RemoveActionBarButtons();

      ApplicationEvents.Loaded -= this.Controller_Initialized;
      AppHost.RequestItemData(this.ApplicationItem.Parent.Id, true, true);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// On the first call this records the mode and builds content. A mode change instead stops
    /// tracking the user and reloads the parent item in the new layout. If scan-to-earn mode stays
    /// on, the card widget is removed, released and rebuilt; if editor mode stays on, nothing
    /// happens.
    /// </summary>
    private async Task UpdateContentAsync()
    {
      if (!this.ContentInitialized)
      {
        this.WasScanningCardToEarn = this.IsScanningCardToEarn;

        await this.CreateContentAsync();

        this.ContentInitialized = true;
        return;
      }

      if (this.WasScanningCardToEarn != this.IsScanningCardToEarn)
      {
        this.UntrackApplicationUser();

        AppHost.RunOnUiThread(this.LoadUserMode);
        return;
      }

      if (!this.IsScanningCardToEarn || !this.WasScanningCardToEarn)
        return;

      var hostControl = new GenericWeakReference<LinearLayout>(this.RequestWidget<LinearLayout>(false));

      if (this.CustomerCardWidget != null)
      {
        // The host is checked through a weak reference, and its native handle must be live before
        // the view is removed.
        if (hostControl.IsAlive && hostControl.TypedTarget != null && hostControl.TypedTarget.Handle != IntPtr.Zero)
          hostControl.TypedTarget.RemoveView(this.CustomerCardWidget);

        AndroidExtensions.ReleaseView(this.CustomerCardWidget);
        this.CustomerCardWidget = null;
      }

      // Cleared so that CreateContentAsync does not return early.
      this.ContentInitialized = false;

      await this.CreateContentAsync();

      this.ContentInitialized = true;
    }

    private void OpenScanPage()
    {
      if (this.ScanItem == null)
      {
        this.ScanItem = this.ApplicationItem.CreateChild(Translations.Current[StringTable.Get(177206)], typeof(CCScanController), true, null);
        this.ScanItem.Widget = StringTable.Get(177235);
      }

      this.HandleAction(this.ScanItem, true);
    }

    private void OpenSendCardPage()
    {
      if (this.SendCardItem == null)
      {
        this.SendCardItem = this.ApplicationItem.CreateChild(this.CardCaption, typeof(ScanningActionControl), true, null);
        this.SendCardItem.Widget = StringTable.Get(177286);
      }

      this.HandleAction(this.SendCardItem, true);
    }

    #region Change editor mode
    /// <summary>
    /// Writes the employee-level setting so that IsScanningCardToEarn flips. Employees are stored
    /// as -1 when leaving scan mode and 10 when entering it; other users get 20 and -1. For
    /// example, outside single-app mode a non-employee leaving scan mode gets 20, so
    /// IsScanningCardToEarn becomes false and CanEditCard becomes true.
    /// </summary>
    private void ToggleEditorMode()
    {
      if (this.User.HasAuthorization(UserRoles.AuthorizationLevel.Employee))
      {
        this.Settings.SetValue(StringTable.Get(176952), this.IsScanningCardToEarn ? -1 : 10);
      }
      else
      {
        this.Settings.SetValue(StringTable.Get(176952), this.IsScanningCardToEarn ? 20 : -1);
      }

      var _ = this.UpdateContentAsync();
    }
    #endregion
          
    #region View Model and tracking management
    /// <summary>
    /// Throws when the resolved view model has no session; the settings are resolved by session id,
    /// so each session keeps its own employee level.
    /// </summary>
    private void InitializeViewModel()
    {
      this.ViewModel = ServiceLocator.Instance.Resolve<UserViewModel>();

      if (this.ViewModel.Session == null)
        throw new InvalidOperationException(StringTable.Get(176979));

      this.TrackApplicationUser();

      this.Settings = ServiceLocator.Instance.Resolve<UserSettings>(this.ViewModel.Session.Id);
    }

    private void TrackApplicationUser()
    {
      lock (this.SyncRoot)
      {
        // Taken under SyncRoot, like UntrackApplicationUser, so that adding and removing the
        // handler do not interleave.
        this.User.Changed += this.HandleUserApplicationItemRefresh;
      }
    }

    private void UntrackApplicationUser()
    {
      lock (this.SyncRoot)
      {
        if (this.User != null)
          this.User.Changed -= this.HandleUserApplicationItemRefresh;
      }
    }

    /// <summary>
    /// Marks the parent as the edited item and rearranges its children before reinitializing it.
    /// The Loaded handler is attached before InitializeItem so that its load event is caught.
    /// </summary>
    private void LoadUserMode()
    {
      ApplicationManager.EditedItem = this.ApplicationItem.Parent;

      var preInitializedWidget = PreInitializeWidget(this.ApplicationItem.Parent);
      ApplicationEvents.Loaded += this.Controller_Initialized;
      var result = AppHost.InitializeItem(this.ApplicationItem.Parent, false);
    }

    /// <summary>
    /// Rearranges an item's children once; the flag set on the controller child is what later calls
    /// check to skip the work. It makes sure a send-card child and a card controller child exist;
    /// creating the controller child also switches the item to a generic item controller. Captions
    /// and order then favor the card view for admin editors and the send-card view for others.
    /// </summary>
    public static AppItem PreInitializeWidget(AppItem item)
    {
      if (ValueConverter.ToBoolean(item[StringTable.Get(177317)]))
        return item;

      var blankAddOnChild = item.Children.FirstOrDefault(_ => _.ControllerType == typeof(ScanningActionControl));
      if (blankAddOnChild == null)
      {
        blankAddOnChild = item.CreateChild(StringExtensions.ValueOrDefault(item[StringTable.Get(176902)], Translations.Current[StringTable.Get(176937)]),
          typeof(ScanningActionControl));
        blankAddOnChild.Widget = StringTable.Get(177286);
      }

      var user_isAdminEditor = ApplicationManager.Instance.CurrentUser.Session.ApplicationUserInstance.HasAuthorization(UserRoles.AuthorizationLevel.Employee);
      var employeeLevel = ValueConverter.ToInt32(ApplicationManager.Instance.CurrentUser.GetValue(StringTable.Get(176952), -1));
      // A stored employee level overrides the role check: for example, 20 makes the user an admin
      // editor even without the employee role.
      if (employeeLevel != -1)
        user_isAdminEditor = employeeLevel >= 20;

      var existingControllerChild = item.Children.FirstOrDefault(_ => _.ControllerType == typeof(CCCardController));
      if (existingControllerChild == null)
      {
        item.ControllerType = typeof(ApplicationItemController);
        existingControllerChild = item.CreateChild(string.Empty, typeof(CCCardController));
      }

      var parentWithScanner = existingControllerChild.PrepareParentCopy(item, true, false, true);

      existingControllerChild.Caption = user_isAdminEditor ? Translations.Current[StringTable.Get(177339)] : Translations.Current[StringTable.Get(177330)];
      existingControllerChild[StringTable.Get(177317)] = true.ToString();

      blankAddOnChild.Widget = StringTable.Get(177286);

      // Order 0 comes first, so admin editors see the card controller before the send-card child.
      if (user_isAdminEditor)
      {
        existingControllerChild.Order = 0;
        blankAddOnChild.Order = 1;
      }
      else
      {
        existingControllerChild.Order = 1;
        blankAddOnChild.Order = 0;
      }

      return item;
    }

    #endregion

    #region Widget management
    /// <summary>
    /// Passed to NotDestroyed as a callback, so the view is added only while the host layout still
    /// exists.
    /// </summary>
    private void AddScanEditorControl(LinearLayout edit)
    {
      edit.AddView(this.CustomerCardWidget);
    }

    private void AddSendCardEditorControl(LinearLayout edit)
    {
      edit.AddView(this.ScanButton);
    }
    #endregion
    #endregion
  }
}
