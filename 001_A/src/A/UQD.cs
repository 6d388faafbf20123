/*
 * Drives a screen that works in one of two modes, chosen from the stored "AuthorizationLevel"
 * setting and the current user's level. One mode is a customer card that shows the user's token as
 * a QR code; the other is a supervisor view with a barcode scanner and, when allowed, a
 * self-service button. Activation (AJM) waits for authorization, then builds the layout once
 * through RefreshLayout and BuildLayout, guarded by isInitialized. Deactivation (DJM) removes the
 * action bar buttons and stops the scanner. Scanned text becomes child items carrying lookup
 * Guids, opened through JFM. Switching modes rewrites the setting and reloads the parent item,
 * whose children PreInitializeWidget arranges.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.Widgets;
using Pelvedor.DataModel;
using static Pelvedor.AndroidExtensions;
using System.Runtime.CompilerServices;

namespace A
{
	[KKD("KlantKaart")]
	[CKD("Widgets/CustomerCard/CCCardControllerTemplate.xml")]
	sealed class UQD : UQ
	{
		#region Variables

		/// <summary>
		/// Matches two Guid-shaped groups of 8-4-4-4-12 characters joined by '#'. Group 1 becomes
		/// the user Guid and group 2 the customer account Guid in HandleScannedText. The dots
		/// accept any character, so only the shape is checked, not hex digits.
		/// </summary>
		private static readonly Regex CardTokenPattern = new Regex(@"(.{8}\-.{4}\-.{4}\-.{4}\-.{12})\#(.{8}\-.{4}\-.{4}\-.{4}\-.{12})",
			RegexOptions.Compiled
		);

		/// <summary>
		/// Set by RefreshLayout after BuildLayout. BuildLayout returns early while it is true, so
		/// RefreshLayout clears it before a rebuild.
		/// </summary>
		private bool isInitialized;

		/// <summary>
		/// Mode recorded at the last first-time build. RefreshLayout compares it with
		/// ShowsCustomerCard to tell a mode change from a plain card refresh.
		/// </summary>
		private bool wasShowingCard;

		private CCCardView cardView;

		private DWButton secondaryButton;

		private DWButton selfServiceButton;

		private bool isBusy;

		private bool isReloading;

		private RelativeLayout scannerContainer;

		private MXD scannerFragment;

		private bool isDestroyed;

		private XCD selfServiceItem;

		private XCD optionalCardItem;

		private KFM dataModelStore;

		private JKM settingsStore;

		private DWButton flashlightButton;

		private CG qrCodeView;

		#endregion Variables

		#region Constructors

		public UQD()
		{
			Initialize();
		}
		/// <summary>
		/// Runtime wrapping constructor. It skips Initialize, so the stores and the data refresh
		/// subscription are not set up on this path.
		/// </summary>
		protected UQD(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

		#endregion Constructors

		#region Methods

		#region Overriden

		protected override void XJM()
		{
			base.XJM();

			qrCodeView = NZM<CG>("QRCode");

			DWButton button = NZM<DWButton>("Btn_Flashlight");

			if(button != null) {
				flashlightButton = button;

				// Removing the handler before adding it keeps one handler attached even if XJM
				// runs more than once.
				flashlightButton.VS -= OnFlashlightClick;
				flashlightButton.VS += OnFlashlightClick;
			}
		}
		/// <summary>
		/// Drops the template's QR view and flashlight button before either mode adds its own
		/// views.
		/// </summary>
		private void RemoveTemplateViews()
		{
			if(qrCodeView != null) {
				qrCodeView.RemoveFromParent();

				qrCodeView = null;
			}

			if(flashlightButton != null) {
				flashlightButton.VS -= OnFlashlightClick;

				flashlightButton = null;
			}
		}

		private void BuildLayout()
		{
			// Locks on IF, the same object the subscribe helpers use. The isInitialized check
			// makes repeated calls a no-op until RefreshLayout clears the flag.
			lock(IF) {
				if(isInitialized) {
					return;
				}

				if(ShowsCustomerCard) {
					RemoveTemplateViews();

					// -1 and -2 are Android's MATCH_PARENT and WRAP_CONTENT, giving full width and
					// content height.
					var layoutParams = new LinearLayout.LayoutParams(-1, -2);

					layoutParams.SetMargins(10, 10, 10, 10);

					cardView = new CCCardView(NZM);

					cardView.LayoutParameters = layoutParams;

					// The view is added through NotDestroyed with AddCardView, and RenderCardCode
					// then fills it. That is why cardView must be set first.
					NZM<LinearLayout>(false).NotDestroyed(AddCardView);

					RenderCardCode();
				}
				else if(IsSupervisor) {
					RemoveTemplateViews();

					if(CanUseSelfService) {
						var buttonParams = new LinearLayout.LayoutParams(-1, -2);

						buttonParams.SetMargins(10, 10, 10, 10);

						selfServiceButton = new DWButton(NZM, ApplicationItem.Style);

						selfServiceButton.LayoutParameters = buttonParams;

						selfServiceButton.aac(NVM.U["Content_SelfServiceBarcodeLabel"]);

						selfServiceButton.VS += OnSelfServiceButtonClick;

						NZM<LinearLayout>(false).NotDestroyed(AddSelfServiceButton);
					}

					// The scanner starts in supervisor mode whether or not the self-service button
					// was added.
					StartScanner();
				}
			}
		}

		public override async void AJM()
		{
			BaseActivate();

			AddActionBarButtons();
			ShowActivityIndicator();

			// If authorization fails and the layout was never built, nothing else happens.
			bool authorized = await FLM.DLM.W.N(JP.AuthorizationLevel.Authorized);

			HideActivityIndicator();

			if(authorized && !isInitialized) {
				// The MU task is not awaited; the layout is built right away from the current
				// user's state.
				var refresh = CurrentUser.MU().ConfigureAwait(false);

				RefreshLayout();
			}
			else if(isInitialized) {
				// DJM stops the scanner on deactivation, so a supervisor screen restarts it here
				// when activated again.
				if(IsSupervisor) {
					StartScanner();
				}

				var refresh = CurrentUser.MU().ConfigureAwait(false);
			}
		}

		public override void DJM()
		{
			RemoveActionBarButtons();

			StopScanner();

			base.DJM();
		}

		private void AddActionBarButtons()
		{
			if(ShowsCustomerCard) {
				if(IU.BJ.SingleAppMode) {
					var button = AMActionBar.AddButton(NVM.U["Title_Logout"], OnLogout);
				}
				else {
					var button = AMActionBar.AddButton(NVM.U["Content_SkipCard"], OnSwitchMode);
				}
			}
			else if(IsSupervisor) {
				if(!IU.BJ.SingleAppMode) {
					var button = AMActionBar.AddButton(NVM.U["Title_BackToLogin"], OnSwitchMode);
				}
			}
		}

		/// <summary>
		/// Removes all three possible labels, whichever mode added one, so it still works after a
		/// mode switch.
		/// </summary>
		private void RemoveActionBarButtons()
		{
			int removedSkip = AMActionBar.RemoveButton(NVM.U["Content_SkipCard"]);
			int removedBack = AMActionBar.RemoveButton(NVM.U["Title_BackToLogin"]);
			int removedLogout = AMActionBar.RemoveButton(NVM.U["Title_Logout"]);
		}

		private void OnSwitchMode()
		{
			// Deactivating first removes this mode's buttons and scanner before the setting
			// changes and the layout is rebuilt.
			DJM();

			ToggleAuthorizationLevel();
		}

		#endregion Overriden

		private void RenderCardCode()
		{
			// Without a card view the layout is built instead. BuildLayout sets cardView before
			// calling back here, so this does not loop in card mode.
			if(cardView == null) {
				BuildLayout();

				return;
			}

			var writer = new ZXing.BarcodeWriter();

			writer.Format = ZXing.BarcodeFormat.QR_CODE;

			// Renders the current user's Token as a 200 by 200 QR bitmap.
			writer.Options = new ZXing.Common.EncodingOptions() { Width = 200, Height = 200 };
			writer.Renderer = new ZXing.Rendering.BitmapRenderer();

			cardView.UpdateQRCodeImage(writer.Write(CurrentUser.Token));
		}

		private void StartScanner()
		{
			// The container is created once and inserted at index 0 of the LinearLayout, ahead of
			// the other views. It stays in place after StopScanner.
			if(scannerContainer == null) {
				scannerContainer = new RelativeLayout(NZM);

				scannerContainer.LayoutParameters = new LinearLayout.LayoutParams(-1, -1) {
					Weight = 1.0f,
					BottomMargin = 50,
					RightMargin = 50, TopMargin = 50,
					LeftMargin = 50
				};
				scannerContainer.Id = 12382;

				NZM<LinearLayout>(false).AddView(scannerContainer, 0);
			}

			// Only one scanner fragment exists at a time. StopScanner nulls it, so a later call
			// creates a fresh one.
			if(scannerFragment != null) {
				return;
			}

			var onResult = new System.Action<ZXing.Result>(OnBarcodeScanned);

			scannerFragment = new MXD(onResult, null, true);

			var handleResult = scannerFragment.DisplayAt(this, scannerContainer, display: false, name: "barcodeFragment");
		}

		private void StopScanner()
		{
			if(scannerFragment == null) {
				return;
			}

			// Destroyed, disposed and nulled in that order, so StartScanner can tell it is gone.
			scannerFragment.Destroy(this);
			scannerFragment.Dispose();

			scannerFragment = null;
		}

		#region Events

		private void HandleScanResult(ZXing.Result result)
		{
			HandleScannedText(result.Text);
		}

		private void OnLogout()
		{
			var refresh = CurrentUser.MU().ConfigureAwait(false);
		}

		private void OnSelfServiceButtonClick(object sender, System.EventArgs e)
		{
			OpenSelfService();
		}

		private void OnOptionalCardClick(object sender, System.EventArgs e)
		{
			OpenOptionalCard();
		}

		private void RefreshLayout()
		{
			// There are four cases. The first call builds the layout and records the mode. A
			// changed mode unsubscribes and reloads the parent item instead of rebuilding here. An
			// unchanged card mode discards the card view and builds a new one, so the QR code
			// shows the current token. An unchanged supervisor mode does nothing.
			if(!isInitialized) {
				wasShowingCard = ShowsCustomerCard;

				BuildLayout();

				isInitialized = true;
			}
			else if(wasShowingCard != ShowsCustomerCard) {
				UnsubscribeDataRefresh();

				OV.CD(ReloadParent);
			}
			else if(ShowsCustomerCard && wasShowingCard) {
				var container = new System.GenericWeakReference<LinearLayout>(NZM<LinearLayout>(false));

				if(cardView != null) {
					// The view is removed only while the container is alive and still has a native
					// handle.
					if(container.IsAlive && container.TypedTarget != null && container.TypedTarget.Handle != IntPtr.Zero) {
						container.TypedTarget.RemoveView(cardView);
					}

					cardView.Destroy();
					cardView = null;
				}

				// Cleared so BuildLayout does not return early.
				isInitialized = false;

				BuildLayout();

				isInitialized = true;
			}
		}

		private void OnParentReloaded(object sender, YP.PP e)
		{
			RemoveActionBarButtons();

			// The handler removes itself, so it runs once per ReloadParent.
			YP.J -= OnParentReloaded;

			OV.CD(ApplicationItem.Parent.Id, database: true, cleanUpListSelection: true);
		}

		public override void OnDestroyView()
		{
			UnsubscribeDataRefresh();

			secondaryButton?.R();
			selfServiceButton.R();

			base.OnDestroyView();
		}

		private void RequestRefresh()
		{
			OV.CD(RefreshLayout);
		}

		private void SignalScan()
		{
			MHD.H(250L);
			MHD.U();
		}

		#endregion Events

		#region Bindings

		protected ApplicationUser CurrentUser => dataModelStore?.BD?.ApplicationUserInstance;
		protected string CardCaption => JYM.D(this[JIJ.PY.NYY.Y.F.D.NZM], NVM.U["Content_DefaultCardCaption"]);
		/// <summary>
		/// True when the stored level, read with a default of 1, is at least SuperVisor, or when
		/// the current user's own level is.
		/// </summary>
		protected bool IsSupervisor => !(settingsStore.X("AuthorizationLevel", 1).alg() < (byte)JP.AuthorizationLevel.SuperVisor) || (CurrentUser.AuthorizationLevel >= JP.AuthorizationLevel.SuperVisor);
		/// <summary>
		/// Same rule with Billing as the threshold; it gates the self-service button.
		/// </summary>
		protected bool CanUseSelfService => !(settingsStore.X("AuthorizationLevel", 1).alg() < (byte)JP.AuthorizationLevel.Billing) || (CurrentUser.AuthorizationLevel >= JP.AuthorizationLevel.Billing);
		/// <summary>
		/// With SingleAppMode on or no stored level (-1), the card shows only for Employee or
		/// SuperEmployee users. Otherwise it shows whenever the stored level is below SuperVisor.
		/// For example, a stored level of SuperVisor or above always gives the scanner side
		/// instead.
		/// </summary>
		protected bool ShowsCustomerCard => (IU.BJ.SingleAppMode || settingsStore.X("AuthorizationLevel", -1).alg() == -1)
			? (CurrentUser.AuthorizationLevel == JP.AuthorizationLevel.Employee || CurrentUser.AuthorizationLevel == JP.AuthorizationLevel.SuperEmployee) && settingsStore.X("AuthorizationLevel", -1).alg() < (byte)JP.AuthorizationLevel.SuperVisor
			: settingsStore.X("AuthorizationLevel", -1).alg() < (byte)JP.AuthorizationLevel.SuperVisor;

		#endregion Bindings

		private async void OnFlashlightClick(object sender, EventArgs e)
		{
			await FLM.DLM.W.N(JP.AuthorizationLevel.Authorized);
		}

		#region Sub methods

		private void Initialize()
		{
			dataModelStore = Pelvedor.IoC.ServiceLocator.Default.Resolve<KFM>();

			// Construction fails when the store has no data model, because CurrentUser and the
			// settings lookup below both depend on it.
			if(dataModelStore.BD == null) {
				throw new InvalidOperationException("No DataModel Found");
			}

			// Subscribing needs CurrentUser, which reads dataModelStore, so that store must be
			// resolved first. The settings store is then resolved by the data model's Id.
			SubscribeDataRefresh();

			settingsStore = Pelvedor.IoC.ServiceLocator.Default.Resolve<JKM>(dataModelStore.BD.Id);
		}

		private void OnDataRefreshed(object sender, EventArgs e)
		{
			RequestRefresh();
		}

		private void HandleScannedText(string text)
		{
			// Null or empty text is ignored. Otherwise the trimmed text is tried first as a single
			// Guid, then as the two-Guid card token.
			if(string.IsNullOrEmpty(text)) {
				return;
			}

			text = text.Trim();

			Guid? userGuid;

			// Text that converts to a Guid opens a viewer child item looked up by that user Guid.
			if((userGuid = text.alf()).HasValue) {
				var viewerItem = ApplicationItem.CreateChild(NVM.U["JyNativeApplicationViewerGuid"], typeof(JZD), true);

				viewerItem.Arguments["App_UserAccount_LookUp_Guid"] = userGuid;

				SignalScan();
				JFM(viewerItem);

				return;
			}

			if(CardTokenPattern.IsMatch(text)) {
				Match match;

				if((match = CardTokenPattern.Match(text)) != null) {
					userGuid = match.Groups[1].Value.ale();

					Guid customerAccountGuid = match.Groups[2].Value.ale();

					var cardItem = ApplicationItem.CreateChild(CardCaption, typeof(GQD), true);

					cardItem.Arguments["App_UserAccount_LookUp_Guid"] = userGuid;
					cardItem.Arguments["App_LoyaltyProgram_CustomerAccount_LookUp_Guid"] = customerAccountGuid;

					SignalScan();
					JFM(cardItem);

					return;
				}
			}
		}

		private void OpenSelfService()
		{
			// The child item is created once and reused on later clicks.
			if(selfServiceItem == null) {
				selfServiceItem = ApplicationItem.CreateChild(NVM.U["Content_SelfServiceBarcodeLabel"], typeof(MQD), true);
				selfServiceItem.Widget = "installSCSelfOrderKioskLite";
			}

			JFM(selfServiceItem);
		}

		private void OpenOptionalCard()
		{
			if(optionalCardItem == null) {
				optionalCardItem = ApplicationItem.CreateChild(CardCaption, typeof(XQD), true);
				optionalCardItem.Widget = "installSCOptionalCard";
			}

			JFM(optionalCardItem);
		}

		private void ToggleAuthorizationLevel()
		{
			// If MU(Employee) holds, the setting toggles between -1 and SuperEmployee; otherwise
			// it toggles between SuperVisor and -1, based on the mode shown now. RefreshLayout
			// then sees the new mode.
			if(CurrentUser.MU(JP.AuthorizationLevel.Employee)) {
				settingsStore.DD("AuthorizationLevel", ShowsCustomerCard ? -1 : (byte)JP.AuthorizationLevel.SuperEmployee);
			}
			else {
				settingsStore.DD("AuthorizationLevel", ShowsCustomerCard ? (byte)JP.AuthorizationLevel.SuperVisor : -1);
			}

			RefreshLayout();
		}

		private void SubscribeDataRefresh()
		{
			lock(IF) {
				CurrentUser.LP += OnDataRefreshed;
			}
		}

		private void UnsubscribeDataRefresh()
		{
			lock(IF) {
				if(CurrentUser != null) {
					CurrentUser.LP -= OnDataRefreshed;
				}
			}
		}

		#endregion Sub methods

		public static XCD PreInitializeWidget(XCD item)
		{
			// Items already flagged PreInitialized are returned unchanged, so repeated calls do no
			// work.
			if(item["PreInitialized"].N()) {
				return item;
			}

			var optionalCard = item.Children.FirstOrDefault(child => child.ControllerType == typeof(XQD));

			if(optionalCard == null) {
				optionalCard = item.CreateChild(JYM.D(item[JIJ.PY.NYY.Y.F.D.NZM], NVM.U["Content_DefaultCardCaption"]), typeof(XQD));
				optionalCard.Widget = "installSCOptionalCard";
			}

			// ordersFirst defaults to the user's MU(Employee) result. Any stored level other than
			// -1 overrides it, giving true when that level is at least SuperVisor.
			var ordersFirst = FLM.DLM.W.BD.ApplicationUserInstance.MU(JP.AuthorizationLevel.Employee);

			int level = FLM.DLM.W.X("AuthorizationLevel", -1).alg();

			if(level != -1) {
				ordersFirst = level >= (byte)JP.AuthorizationLevel.SuperVisor;
			}

			var cardItem = item.Children.FirstOrDefault(child => child.ControllerType == typeof(UQD));

			// Without a UQD child, the item's own controller becomes DR and a UQD child is created
			// under it.
			if(cardItem == null) {
				item.ControllerType = typeof(DR);

				cardItem = item.CreateChild(string.Empty, typeof(UQD));
			}

			var parentItem = cardItem.UpdateFrom(item);

			cardItem.Caption = (ordersFirst ? NVM.U["Content_CCCardCaptionOrder"] : NVM.U["Content_CCCardCaptionBarcode"]);

			cardItem["PreInitialized"] = true.ToString();

			optionalCard.Widget = "installSCOptionalCard";

			// ordersFirst puts this card item at Order 0 and the optional card at 1; otherwise the
			// two swap.
			if(ordersFirst) {
				cardItem.Order = 0;
				optionalCard.Order = 1;
			}
			else {
				cardItem.Order = 1;
				optionalCard.Order = 0;
			}

			return item;
		}


		private void AddCardView(LinearLayout container)
		{
			container.AddView(cardView);
		}

		private void AddSelfServiceButton(LinearLayout container)
		{
			container.AddView(selfServiceButton);
		}

		private void BaseActivate()
		{
			base.AJM();
		}

		private async void OnBarcodeScanned(ZXing.Result result)
		{
			OV.CD(() => HandleScanResult(result));

			await Task.Delay(1000);

		}

		private void ReloadParent()
		{
			// The parent is set and rearranged first. OnParentReloaded is subscribed before OV.BD,
			// so it is attached before the reload starts.
			FLM.VD = ApplicationItem.Parent;
			var parentItem = PreInitializeWidget(ApplicationItem.Parent);
			YP.J += OnParentReloaded;
			var reloaded = OV.BD(ApplicationItem.Parent, false);
		}

		#endregion Methods
	}
}
