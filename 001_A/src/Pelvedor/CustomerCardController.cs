/*
 * Runs the account tab of a customer card widget. The same screen shows a customer view with a
 * sign-in card or an employee view with a barcode scanner. Which one appears depends on the
 * signed-in user's authorization level and on an EmployeeView override stored in the session's
 * application properties. The constructor needs an open session and subscribes to user changes;
 * those changes and the action bar's switch button both end in UpdateUI. UpdateUI re-renders when
 * the view type stays the same, or rebuilds the whole widget through ReloadWidget and
 * PreInitializeWidget when it flips. Scanned codes open either a client card or a login screen.
 */
using Pages;
using Pelvedor.Controls.ActionBar;
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Graphics;
using ZXing.Mobile;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;
using MS = Pelvedor.Solutions;
using Pelvedor.Widgets;
using Android.Support.V4.App;

namespace Pelvedor
{
	[Controller(Widget), TemplateUI(CustomerCardControllerTemplate)]
	internal sealed partial class CustomerCardController:ControllerNIB
	{
		#region Widget behaviour definition

		#region Constant
		public const String Widget = "KlantKaart";

		private const String TabControlCaption = "Account";

		private const String CardsScanCaption = "Cards scan";

		private const String ShowBarcodeCaption = "Sign-in";

		private const String CashCaption = "Cash";

		private const String MoneysCaption = "Moneys";

		private const String CustomerCardControllerTemplate = "Widgets/CustomerCard/CCCardControllerTemplate.xml";

		#endregion


		#region Fields

		/// <summary>
		/// Set once the first RenderView has run; UpdateUI uses it to tell a first render from a
		/// refresh.
		/// </summary>
		private bool isRendered;
		/// <summary>
		/// View type captured at first render, compared later to detect a customer/employee flip.
		/// </summary>
		private bool wasCustomerView;
		private CCCardView customerCardView;
		private DWButton barcodeButton;
		private DWButton cashButton;
		private bool isBarcodeShown;
		private bool isCashShown;
		private RelativeLayout root;
		private BarcodeScannerFragment barcodeScannerFragment;
		private bool isScanShown;
		private ApplicationItem sendMoneyView;
		private ApplicationItem tab5View;
		private DWButton scanButton;
		private CustomActionBar customActionBar;

		#endregion


		#region Services

		private readonly PelvedorService pelvedorService;
		private readonly ApplicationProperties applicationProperties;

		public CustomerCardController()
		{
			pelvedorService = SingletonManager.Instance.Service<PelvedorService>();
			// Checked before subscribing, because ApplicationUser resolves through Session and
			// would be null otherwise.
			if(pelvedorService.Session == null)
				throw new InvalidOperationException("User not connected.");

			// Subscribe to application user event
			ApplicationUserConnect();

			applicationProperties =  SingletonManager.Instance.Service<ApplicationProperties>(pelvedorService.Session.Id);
		}

		protected CustomerCardController(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}


		void ApplicationUserConnect()
		{
			lock(lockObject)
			{
				// The event reaches RefreshOnMainThread, so UpdateUI always runs on the UI thread
				// even when the user changes from a background task.
				this.ApplicationUser.ApplicationUserChanged += OnCurrentApplicationUserChanged;
			}
		}

		void ApplicationUserDisconnect()
		{
			lock(lockObject)
			{
				// Can be null here if the session has ended before the view is torn down.
				if(this.ApplicationUser!=null)
				{
					this.ApplicationUser.ApplicationUserChanged -= OnCurrentApplicationUserChanged;
				}
			}
		}

		void OnCurrentApplicationUserChanged(object sender, EventArgs e)
		{
			RefreshOnMainThread();
		}

		void RefreshOnMainThread()
		{
			ViewApp.InvokeOnMainThread(UpdateUI);
		}

		#endregion


		#region Properties

		protected Pelvedor.DataModel.ApplicationUser ApplicationUser
		{
			get
			{
				var service = pelvedorService;
				return service == null || service.Session == null ? null : service.Session.ApplicationUserInstance;
			}
		}

        protected string TabTitle => TextHelper.Fmt(this[TemplateUI_ControllerCaption], StaticResources.CommonViewControllers[TabControlCaption]);

		/// <summary>
		/// The override defaults to 1 here, so with no override only an authorization level of 20
		/// or more makes this true.
		/// </summary>
		protected bool IsEmployeeView => (ExtendedConverter.JsonConvertInt32(applicationProperties.GetValue(CacheKeyExtensions.EmployeeView, 1))) >= 20 || ApplicationUser.AuthorizationLevel >= 20;

		protected bool IsAdminView => (ExtendedConverter.JsonConvertInt32(applicationProperties.GetValue(CacheKeyExtensions.EmployeeView, 1))) >= 25 || ApplicationUser.AuthorizationLevel >= 25;

		protected bool IsCustomerView
		{
			get {
				// A value of -1 means no override has been stored; Switch writes -1, 10 or 20.
				var isOverridenValue = ExtendedConverter.JsonConvertInt32(applicationProperties.GetValue(CacheKeyExtensions.EmployeeView, -1));
				if (AppConfiguration.Current.SingleAppMode || isOverridenValue==-1) {
					// Only levels 1 and 10 count as customers without an override. For example, a
					// level-10 user with no override gets -1 < 20, which is true.
					if (ApplicationUser.AuthorizationLevel == 1 || this.ApplicationUser.AuthorizationLevel == 10) {
						return isOverridenValue < 20;
					}
					return false;
				}
                // With an override set outside single-app mode, the stored value alone decides: 10
                // gives customer view, 20 gives employee view.
                return isOverridenValue < 20;
			}
		}

		#endregion


		#region Signature widget

		public override async void ViewWillAppear()
		{
			base.ViewWillAppear();
			AddCustomActionBarButtons();
			ShowActivityIndicator(null);
			//Force credential renewal
			var force = await WidgetManager.AppServices.Current.RequestCredential(MS.AuthorizationLevel.Authorized, true);
			HideActivityIndicator();

			if (force && !isRendered)
			{
				// Refresh is not awaited, so UpdateUI renders with the user data already loaded.
				ApplicationUser.Refresh().ConfigureAwait(false);
				UpdateUI();
			}
			else {
				if (isRendered)
				{
					// The scanner is torn down in ViewWillDisappear, so it is recreated on each
					// return for employee views.
					if (IsEmployeeView)
						ShowBarcodeScanner();
					ApplicationUser.Refresh().ConfigureAwait(false);
				}
			}
		}

		public override void ViewWillDisappear()
		{
			UpdateCustomActionBar();
			HideBarCodeScannerFragment();
			base.ViewWillDisappear();
		}

		void AddCustomActionBarButtons()
		{
			if (IsCustomerView)
			{
				if (AppConfiguration.Current.SingleAppMode)
				{
					// In single-app mode a customer only gets a refresh button and cannot switch
					// views.
					AMActionBar.AddButton(StaticResources.CommonViewControllers[CardsScanCaption], RefreshApplicationUser);
					return;
				}
				AMActionBar.AddButton(StaticResources.CommonViewControllers[ShowBarcodeCaption], SwitchView);
				return;
			}
			if (IsEmployeeView)
			{
				if (!AppConfiguration.Current.SingleAppMode)
					AMActionBar.AddButton(StaticResources.CommonViewControllers[CashCaption], SwitchView);
			}
		}

		void CustomCustomActionBar_OnMoveToNext(object sender, EventArgs e)
		{
			ShowHome();
		}

		void CustomCustomActionBar_OnMoveToPrevious(object sender, EventArgs e)
		{
			ShowTab();
		}

		void UpdateCustomActionBar()
		{
			// Removes the captions AddCustomActionBarButtons may have added; captions that were
			// not added are simply not found.
			int index = AMActionBar.RemoveButton(StaticResources.CommonViewControllers[ShowBarcodeCaption]);
			int index2 = AMActionBar.RemoveButton(StaticResources.CommonViewControllers[CashCaption]);
			int index3 = AMActionBar.RemoveButton(StaticResources.CommonViewControllers[CardsScanCaption]);
		}

		void SwitchView()
		{
			// Runs the disappear steps first, so the old buttons and scanner are gone before
			// Switch re-renders or reloads.
			ViewWillDisappear();
			Switch();
		}

		void ShowBarcode()
		{
			if (this.customerCardView == null)
			{
				// With no card view yet, this only renders; the QR code is not drawn in this call.
				RenderView();
				return;
			}

			var writer = new BarcodeWriter();
			writer.Format = BarcodeFormat.QR_CODE;
			var options = new EncodingOptions();
			options.Width = 200;
			options.Height = 200;
			writer.Options = options;
			writer.Renderer = new BitmapRenderer();
			// Encodes the user's token as a 200x200 QR bitmap.
			this.customerCardView.UpdateQRCodeImage(writer.Write(this.ApplicationUser.Token));
		}


		private void ShowBarcodeScanner()
		{
			if (this.root == null)
			{
				this.root = new RelativeLayout(this.Activity);
				// -1 is match-parent in both directions; the 50-pixel margins inset the scanner
				// area.
				root.LayoutParameters = new LinearLayout.LayoutParams(-1, -1) { Weight = 1, BottomMargin = 50, RightMargin = 50, TopMargin = 50, LeftMargin = 50 };
				root.Id = 12382;
				// Inserted at index 0 so the scanner sits above anything else in the root layout.
				this.FindRootView<LinearLayout>(false).AddView(root, 0);
			}
			// Keeps a single scanner fragment; HideBarCodeScannerFragment clears the field so a
			// later call can create a new one.
			if (this.barcodeScannerFragment != null)
				return;
			this.barcodeScannerFragment = new BarcodeScannerFragment(this.HandleBarcode, null, true);
			this.barcodeScannerFragment.DisplayAt(this, this.root, -1, -1, false, "BarcodeScannerFragment");
		}

		void HideBarCodeScannerFragment()
		{
			if (this.barcodeScannerFragment == null)
				return;
			this.barcodeScannerFragment.Destroy(this, -1, -1);
			this.barcodeScannerFragment.Dispose();
			this.barcodeScannerFragment = null;
		}

		void ProcessBarcode(ZXing.Result result)
		{
			this.HandleBarCodeScan(result.Text);
		}

		async void HandleBarcode(ZXing.Result result)
		{
			// Scan callbacks can arrive off the UI thread; the result is handed to the main thread
			// before any view is touched.
			ViewApp.InvokeOnMainThread(() => this.ProcessBarcode(result));
			await Task.Delay(1000);
		}

		void RefreshApplicationUser()
		{
			ApplicationUser.Refresh().ConfigureAwait(false);
		}

		void UpdateUI()
		{
			if (!isRendered)
			{
				wasCustomerView = IsCustomerView;
				RenderView();
				isRendered = true;
				return;
			}

			// A flip needs a different tab layout, so the widget is rebuilt. Unsubscribing first
			// keeps this controller from reacting again while it is replaced.
			if (wasCustomerView != IsCustomerView)
			{
				ApplicationUserDisconnect();
				ViewApp.InvokeOnMainThread(ReloadWidget);
				return;
			}

			if (IsCustomerView && wasCustomerView)
			{
				// A weak reference plus a Handle check avoids calling into a Java view that has
				// already been released.
				var rootReference = new GenericWeakReference<LinearLayout>(this.FindRootView<LinearLayout>(false));
				if (customerCardView != null)
				{
					if (rootReference.IsAlive && rootReference.TypedTarget != null && rootReference.TypedTarget.Handle != IntPtr.Zero)
						rootReference.TypedTarget.RemoveView(customerCardView);
					customerCardView.SafeDispose();
					customerCardView = null;
				}
				isRendered = false;
				RenderView();
				isRendered = true;
			}
		}

		void Switch()
		{
			if (ApplicationUser.HasAuthorizationLevel(MS.AuthorizationLevel.Employee))
			{
				// Users passing the Employee check toggle between -1 (their own employee view) and
				// 10 (forced customer view). For example, a level-20 user starts with
				// IsCustomerView false, stores 10, and IsCustomerView then reads 10 < 20, which is
				// true.
				applicationProperties.SetValue(CacheKeyExtensions.EmployeeView, IsCustomerView ? -1 : 10);
			}
			else
			{
				// Other users toggle between -1 (customer view) and 20 (forced employee view).
				applicationProperties.SetValue(CacheKeyExtensions.EmployeeView, IsCustomerView ? 20 : -1);
			}

			UpdateUI();
		}

		async void OnLoginRequested(object sender, EventArgs e)
		{
			await WidgetManager.AppServices.Current.RequestCredential(MS.AuthorizationLevel.Authorized, true);
		}

		void NotifyScanSuccess()
		{
			DeviceFeedback.Vibrate(250L);
			DeviceFeedback.Beep();
		}

		void AddCardView(LinearLayout layout)
		{
			layout.AddView(customerCardView);
		}

		void AddCashButton(LinearLayout layout)
		{
			layout.AddView(cashButton);
		}


		#endregion


		#region Controller action

		public static ApplicationItem PreInitializeWidget(ApplicationItem item)
		{
			// only one dynamic tab for this controller
			if(ExtendedConverter.ToBoolean(item[WidgetConfiguredKey]))
				return item;

			var cameraTabItem = item.Children.FirstOrDefault(el => el.ControllerType == typeof(CustomerCardViewController));
			if (cameraTabItem == null) {
				cameraTabItem = item.Add(TextHelper.Fmt(item[TemplateUI_ControllerCaption], StaticResources.CommonViewControllers[TabControlCaption]), typeof(CustomerCardViewController));
				cameraTabItem.Widget = "CustCardWi";
			}
			var isEmployeeOrAuthorized = WidgetManager.AppServices.Current.Session.ApplicationUserInstance.HasAuthorizationLevel(MS.AuthorizationLevel.Employee);
			var isEmployeeOverride = ExtendedConverter.JsonConvertInt32(WidgetManager.AppServices.Current.GetValue(CacheKeyExtensions.EmployeeView, -1));
			if(isEmployeeOverride!=-1) {
				// A stored override replaces the session user's role; 20 or more means employee.
				isEmployeeOrAuthorized = isEmployeeOverride >= 20;
			}
			var send = item.Children.FirstOrDefault(el => el.ControllerType == typeof(CustomerCardController));

			if (send == null)
			{
				// The parent becomes a RootController only when the card child has to be created
				// here.
				item.ControllerType = typeof(RootController);

				send = item.Add(string.Empty, typeof(CustomerCardController));
			}
			var cashItem = send.ClonedWithNib(item, true, false, true);

			send.Caption = isEmployeeOrAuthorized ? StaticResources.CommonViewControllers[CashCaption] : StaticResources.CommonViewControllers[ShowBarcodeCaption];
			send[WidgetConfiguredKey] = true.ToString();
			cameraTabItem.Widget = "CustCardWi";

			// Employees see the Cash tab first; others see the camera tab first.
			if (isEmployeeOrAuthorized) {
				send.Order = 0;
				cameraTabItem.Order = 1;
			}
			else {
				send.Order = 1;
				cameraTabItem.Order = 0;
			}
			return item;
		}

		void ReloadWidget()
		{
			// Makes the parent node current before it is reconfigured and reinstalled.
			WidgetManager.Node = this.ApplicationItem.Parent;
			PreInitializeWidget(this.ApplicationItem.Parent);
			// Subscribe to signin state change
			MSignInService.SignInStateChanged += MSignInService_SignInStateChanged;
			ViewApp.Install(this.ApplicationItem.Parent, false);
		}

		void MSignInService_SignInStateChanged(object sender, MSignInService.SignInStateChangedEventArgs e)
		{
			UpdateCustomActionBar();
			MSignInService.SignInStateChanged -= MSignInService_SignInStateChanged;
			ViewApp.Reload(this.ApplicationItem.Parent.Id, true, true);
		}

		public override void OnDestroyView()
		{
			// Unsubscribes from the user event so a destroyed view is no longer refreshed.
			ApplicationUserDisconnect();
			barcodeButton.SafeDispose();
			cashButton.SafeDispose();
			base.OnDestroyView();
		}

		#endregion

		private static readonly Regex regAPICode = new Regex(@"^\s*App\s*\+\+(\x4C|\x6C)ogin\s+(?<UserId>.*)$", RegexOptions.Compiled);
		private void HandleBarCodeScan(string s)
		{
			if (string.IsNullOrEmpty(s))
				return;
			s = s.Trim();

			// A bare GUID is read as a customer id and opens that client's card.
			var guid = ExtendedConverter.ConvertStringToGuid(s);
			{
				if (guid != null)
				{
					var item = ApplicationItem.New(StaticResources.CommonViewControllers[Widget], typeof(ClientCardController));
					item.Arguments["UserId"] = guid;
					this.NotifyScanSuccess();
					this.Display(item, true);
					return;
				}
			}
			// Otherwise the code is tried as a login request, whose captured UserId is passed to
			// the login screen.
			if (regAPICode.IsMatch(s))
			{
				var match = regAPICode.Match(s);
				if (match != null)
				{
					guid = ExtendedConverter.ConvertStringToGuidOrEmpty(match.Groups["UserId"].Value);
					Guid codeAPI = ExtendedConverter.ConvertStringToGuidOrEmpty(match.Groups["CodeApi"].Value);
					var newitem = ApplicationItem.New(TabTitle, typeof(AppLoginViewController));
					newitem.Arguments["CodeApi"] = codeAPI;
					newitem.Arguments["UserId"] = guid;
					this.NotifyScanSuccess();
     				this.Display(newitem, true);
				}
			}
		}

        private void ShowHome()
        {
            // Created on first use and reused for later navigation.
            if (this.sendMoneyView == null)
			{
				this.sendMoneyView = ApplicationItem.New(StaticResources.CommonViewControllers[MoneysCaption], typeof(SendMoneyViewController));
				this.sendMoneyView.Widget = "SendMon";
            }
            this.Display(this.sendMoneyView, true);
        }

        private void ShowTab()
        {
            // The tab item is built once and reused, like the money view above.
            if (this.tab5View == null)
			{
				this.tab5View = ApplicationItem.New(TabTitle, typeof(CustomerCardViewController));
				this.tab5View.Widget = "CustCardWi";
			}
            this.Display(this.tab5View, true);
        }

		#endregion
	}
}
