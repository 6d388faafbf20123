/*
 * Screen controller that shows one of two modes, chosen from the stored ShowKlantKaart setting and
 * the user's authorization level. In card mode it shows a card view with a QR code of the current
 * user's token. In staff mode it shows a camera scanner and, optionally, an invitation button. NBI
 * adds the action bar buttons, awaits the authorization call and then runs RefreshContentAsync,
 * which records the mode in wasShowingCard and builds content through ShowContentAsync, guarded by
 * isInitialized. Scanned text flows from the scanner callback through OnBarcodeScanned and
 * HandleScanResult to OpenScannedCode. A mode switch writes a new setting and, when the mode
 * differs from the built one, rebuilds the parent menu through ReloadMenu and PreInitializeWidget.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Pelvedor;
using Pelvedor.Widgets;
using Android.Widget;
using ZXing;

namespace A
{
	[UCU("KlantKaart")]
	[BCU("Widgets/CustomerCard/CCCardControllerTemplate.xml")]
	internal sealed class CustomerCardController : VK
	{
		/// <summary>
		/// Resolves the user context and settings before any property that reads CurrentUser or
		/// userSettings can run.
		/// </summary>
		public CustomerCardController() : base()
		{ InitializeUser(); }
		
		/// <summary>
		/// Xamarin.Android handle constructor; it does not call InitializeUser, so userContext and
		/// userSettings stay null on this path.
		/// </summary>
		protected CustomerCardController(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) {  }
		
		protected override void ABI()
		{
			base.ABI();
		
			this.menuButton=this.FindControl<NM>($@"MenuButton");
			
			DWButton button=this.FindControl<DWButton>($@"LogoutButton");
			if(button!=null)
			{
				this.logoutButton=button;
				// Detaching before attaching keeps exactly one subscription if ABI runs more than
				// once on the same button.
				this.logoutButton.YM-=new System.EventHandler(this.OnLogoutButtonClicked);
				this.logoutButton.YM+=new System.EventHandler(this.OnLogoutButtonClicked);
			}
		}
		/// <summary>
		/// Called while content is built, so the menu button and logout handler are gone in both
		/// card and staff mode.
		/// </summary>
		private void RemoveHeaderControls()
		{
			if(this.menuButton!=null)
			{
				NM removedButton=Pelvedor.AndroidExtensions.RemoveFromParent<NM>(this.menuButton);
				this.menuButton=null;
			}
		
			if(this.logoutButton!=null)
			{
				this.logoutButton.YM-=new System.EventHandler(this.OnLogoutButtonClicked);
				this.logoutButton=null;
			}
		}
		
		#region controls
		
		private CCCardView cardView;
		private DWButton invitationButton;
		protected string CardCaption
		{
			get
			{return YDI.N(this[$@"Caption"],HGI.R[$@"CSTitle"]);
			}
		}
		private RelativeLayout scannerContainer;
		private DWButton logoutButton;
		private NM menuButton;
		#endregion controls
		
		private VWU scanner;
		/// <summary>
		/// Set while the camera permission check is in flight so the nested EnsureScannerAsync call
		/// does not request it again; cleared once a result is stored.
		/// </summary>
		private bool isRequestingPermission;
		private PermissionsResult cameraPermission;
		/// <summary>
		/// Gate that drops scanner results arriving within the 1000 ms window after one is
		/// accepted.
		/// </summary>
		private bool isHandlingScan;
		
		/// <summary>
		/// Creates the scanner container once and inserts it at index 0 of the root layout with
		/// 50-unit margins and weight 1. On the first pass it awaits the permission check and then
		/// calls itself. The nested call skips the request, clears the flag and runs CreateScanner.
		/// When control returns, the outer call sees the scanner already set and stops. If
		/// permission was denied, CreateScanner returns without creating anything.
		/// </summary>
		private async Task EnsureScannerAsync()
		{
			if(this.scannerContainer==null)
			{
				this.scannerContainer=new RelativeLayout(this.Context);
				this.scannerContainer.LayoutParameters=new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,LinearLayout.LayoutParams.MatchParent){BottomMargin=50,RightMargin=50,TopMargin=50,LeftMargin=50,Weight=1
				};
				this.scannerContainer.Id=12382;
				this.GetRootViewAs<LinearLayout>(false).AddView(this.scannerContainer,0);
			}
			if(!this.isRequestingPermission)
			{
				this.isRequestingPermission=true;
				this.cameraPermission=await PermissionsManager.CheckPermissionAsync(Permissions.Camera,null);
				await this.EnsureScannerAsync();
			}
			if(this.cameraPermission!=null)
				this.isRequestingPermission=false;
			if(this.scanner!=null)
				return;
		
			this.CreateScanner();
		}
		private async void OnLogoutButtonClicked(object sender,EventArgs e)
		{
			await AJI.JJI.H.T(IL.AuthorizationLevel.Authorized,true);
		}
		/// <summary>
		/// Base NBI is reached through CallBaseNBI. Unauthorized or first-time visits end after
		/// RefreshContentAsync. A visit that is already built only recreates the scanner that UBI
		/// destroyed.
		/// </summary>
		public override async void NBI()
		{
			this.CallBaseNBI();
			this.AddActionBarButtons();
			this.ShowActivityIndicator(null);
			bool authorized=await AJI.JJI.H.T(IL.AuthorizationLevel.Authorized,true);
			this.HideActivityIndicator();
			if(authorized && !this.isInitialized)
			{
				this.CurrentUser.BV().ConfigureAwait(false);
				await this.RefreshContentAsync();
				return;
			}
			if(!this.isInitialized)
				return;
		
			if(this.ShowsStaffOptions && !this.ShowsCustomerCard)
				await this.EnsureScannerAsync();
			this.CurrentUser.BV().ConfigureAwait(false);
		}
		/// <summary>
		/// Removes the action bar buttons and destroys the scanner so neither survives the
		/// controller leaving the screen; NBI re-adds them.
		/// </summary>
		public override void UBI()
		{
			this.RemoveActionBarButtons();
			this.DestroyScanner();
			base.UBI();
		}
		
		/// <summary>
		/// Card mode gets a refresh button in single app mode and a mode switch button otherwise.
		/// Staff mode gets a switch button only outside single app mode. RemoveActionBarButtons
		/// removes all three labels whichever one was added.
		/// </summary>
		private void AddActionBarButtons()
		{
			if(this.ShowsCustomerCard)
			{
				if(YV.SB.SingleAppMode)
				{
					AMActionBar.AddButton(HGI.R[$@"MenuReportsText"],()=>this.RefreshUser());
				}
				else
					AMActionBar.AddButton(HGI.R[$@"MenuHomeBarButton"],()=>this.SwitchMode());
				return;
			}
		
			if(this.ShowsStaffOptions)
			{
				if(YV.SB.SingleAppMode==false)
					AMActionBar.AddButton(HGI.R[$@"MenuAppBarButton"],()=>this.SwitchMode());
			}
		}
		private void RemoveActionBarButtons()
		{
			AMActionBar.RemoveButton(HGI.R[$@"MenuHomeBarButton"]);
			AMActionBar.RemoveButton(HGI.R[$@"MenuAppBarButton"]);
			AMActionBar.RemoveButton(HGI.R[$@"MenuReportsText"]);
		}
		private void SwitchMode()
		{
			// Tears down buttons and scanner first because ToggleCardSetting may rebuild the
			// content or the whole menu.
			this.UBI();
			this.ToggleCardSetting();
		}
		
		/// <summary>
		/// Without a card view this starts ShowContentAsync, whose card branch creates the view and
		/// calls back here. With a view it encodes CurrentUser.Token as a 200 by 200 QR bitmap.
		/// </summary>
		private void ShowCardBarcode()
		{
			if(this.cardView==null)
			{
				this.ShowContentAsync();
				return;
			}
			BarcodeWriter writer=new BarcodeWriter();
			writer.Format=BarcodeFormat.QR_CODE;
			writer.Options=new ZXing.Common.EncodingOptions(){Width=200,Height=200
			};
			writer.Renderer=new ZXing.Rendering.BitmapRenderer();
			this.cardView.UpdateQRCodeImage(writer.Write(this.CurrentUser.Token));
		}
		/// <summary>
		/// Returns at once when isInitialized is set, so RefreshContentAsync clears that flag
		/// before a rebuild. Card mode takes priority over staff mode when both properties are
		/// true.
		/// </summary>
		private async Task ShowContentAsync()
		{
			if(this.isInitialized)
				return;
		
			if(this.ShowsCustomerCard)
			{
				lock(this.OR)
				{
					this.RemoveHeaderControls();
					LinearLayout.LayoutParams layoutParameters=new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,LinearLayout.LayoutParams.WrapContent);
					layoutParameters.SetMargins(10,10,10,10);
					this.cardView=new CCCardView(this.Context);
					this.cardView.LayoutParameters=layoutParameters;
					Pelvedor.AndroidExtensions.NotDestroyed<LinearLayout>(this.GetRootViewAs<LinearLayout>(false),this.AddCardView);
				}
				this.ShowCardBarcode();
			}
			else if(this.ShowsStaffOptions)
			{
				lock(this.OR)
				{
					this.RemoveHeaderControls();
					if(this.ShowsInvitationButton)
					{
						LinearLayout.LayoutParams layoutParameters=new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,LinearLayout.LayoutParams.WrapContent);
						layoutParameters.SetMargins(10,10,10,10);
						this.invitationButton=new DWButton(this.Context,this.ApplicationItem.Style);
						this.invitationButton.LayoutParameters=layoutParameters;
						Pelvedor.AndroidExtensions.abc(this.invitationButton,HGI.R[$@"MenuRequestInvitation"],false);
						this.invitationButton.YM+=new System.EventHandler(this.OnInvitationButtonClicked);
						Pelvedor.AndroidExtensions.NotDestroyed<LinearLayout>(this.GetRootViewAs<LinearLayout>(false),this.AddInvitationButton);
					}
				}
				this.EnsureScannerAsync();
			}
		}
		private void CreateScanner()
		{
			// The scanner is only created after a permission result exists and every requested
			// permission was granted.
			if(this.cameraPermission==null)
				return;
		
			if(!this.cameraPermission.AllGranted)
				return;
		
			this.scanner=new VWU((result)=>this.OnBarcodeScanned(result),null,true);
			this.scanner.DisplayAt(this,this.scannerContainer);
		}
		private void DestroyScanner()
		{
			if(this.scanner==null)
				return;
		
			// Setting the field to null lets EnsureScannerAsync create a fresh scanner on the next
			// NBI.
			this.scanner.Destroy(this);
			this.scanner.Dispose();
			this.scanner=null;
		}
		private void HandleScanResult(ZXing.Result result)
		{
			this.OpenScannedCode(result.Text);
		}
		private void RefreshUser()
		{
			this.CurrentUser.BV().ConfigureAwait(false);
		}
		private void OnInvitationButtonClicked(object sender,EventArgs e)
		{
			this.OpenInvitationRequest();
		}
		private void OnBroadcastClicked(object sender,EventArgs e)
		{
			this.OpenBroadcast();
		}
		/// <summary>
		/// The first call records the mode it builds in wasShowingCard. Later calls compare that
		/// against the current mode. A changed mode unsubscribes from user changes and hands
		/// ReloadMenu to WE.HU, because the menu structure depends on the mode. An unchanged card
		/// mode removes the old card view and rebuilds it. An unchanged staff mode leaves the
		/// content as it is.
		/// </summary>
		private async Task RefreshContentAsync()
		{
			if(this.isInitialized)
			{
				bool modeChanged=this.wasShowingCard!=this.ShowsCustomerCard;
				if(modeChanged)
				{
					this.UnsubscribeUserChanges();
					WE.HU(()=>this.ReloadMenu());
					return;
				}
		
				if(!this.ShowsCustomerCard || !this.wasShowingCard)
					return;
		
				GenericWeakReference<LinearLayout> container=new GenericWeakReference<LinearLayout>(this.GetRootViewAs<LinearLayout>(false));
				if(this.cardView!=null)
				{
					if(container.IsAlive)
					{
						// The root view may already be collected or have a released native handle,
						// so removal is only attempted when both checks pass.
						if(container.TypedTarget !=null && container.TypedTarget.Handle!=IntPtr.Zero)
							container.TypedTarget.RemoveView(this.cardView);
					}
					Pelvedor.AndroidExtensions.X(this.cardView);
					this.cardView=null;
				}
		
				this.isInitialized=false;
				await this.ShowContentAsync();
				this.isInitialized=true;
				return;
			}
		
			this.wasShowingCard=this.ShowsCustomerCard;
			await this.ShowContentAsync();
			this.isInitialized=true;
		}
		private void OnMenuReloaded(object sender,VL.RL e)
		{
			this.RemoveActionBarButtons();
			// The handler unsubscribes itself, so each ReloadMenu subscription fires it at most
			// once.
			VL.U-=this.OnMenuReloaded;
			WE.HU(this.ApplicationItem.Parent.Id,true,true);
		}
		
		
		public override void OnDestroyView()
		{
			this.UnsubscribeUserChanges();
			Pelvedor.AndroidExtensions.X(this.invitationButton);
			base.OnDestroyView();
		}
		
		private void ScheduleRefresh()
		{
			WE.HU(()=>this.RefreshContent());
		}
		private void SignalScanned()
		{
			MQU.I(250);
			MQU.R();
		}
		
		#region property
		
		protected Pelvedor.DataModel.ApplicationUser CurrentUser
		{
			get
			{
				return this.userContext!=null && this.userContext.XU !=null?this.userContext.XU.ApplicationUserInstance : null;
			}
		}
		protected bool ShowsStaffOptions
		{
			get
			{
				// The default is 1, and the result is true when either the user's level or the
				// setting reaches 20. For example, level 10 with setting 10 gives false, while
				// setting 20 gives true.
				int setting=this.userSettings.J($@"ShowKlantKaart",1).amu();
				return this.CurrentUser.AuthorizationLevel >= 20 || !(setting < 20);
			}
		}
		protected bool ShowsInvitationButton
		{
			get
			{
				// Same rule as ShowsStaffOptions with a threshold of 25, so setting 20 shows staff
				// options but no invitation button.
				int setting=this.userSettings.J($@"ShowKlantKaart",1).amu();
				return this.CurrentUser.AuthorizationLevel >= 25 || !(setting < 25);
			}
		}
		protected bool ShowsCustomerCard
		{
			get
			{
				// The default is -1. In single app mode, or when no setting is stored, only levels
				// 1 and 10 see the card, for example level 20 with setting -1 gives false.
				// Otherwise only the setting decides, so 10 shows the card and 20 does not.
				int setting=this.userSettings.J($@"ShowKlantKaart",-1).amu();
				return (YV.SB.SingleAppMode || setting == -1)?(this.CurrentUser.AuthorizationLevel == 1 || this.CurrentUser.AuthorizationLevel == 10) && setting < 20:setting < 20;
			}
		}
		
		#endregion property
		
		private VQI userContext;
		private static readonly Regex CardUrlPattern=new Regex($@"klantkaart://(?<customerid>[\dABCDEFabcdef-]{{32,}})(?:/(?<personid>[\dABCDEFabcdef-]{{32,}}))?",RegexOptions.Compiled);
		private MHI userSettings;
		
		
		private void OnUserChanged(object sender,EventArgs e)
		{
			this.ScheduleRefresh();
		}
		
		private void InitializeUser()
		{
			this.userContext=Pelvedor.IoC.ServiceLocator.Default.Resolve<VQI>();
			// CurrentUser and the settings lookup depend on XU, so construction fails here instead
			// of later.
			if(this.userContext.XU==null)
				throw new InvalidOperationException($@"Kon ApplicationUser niet vinden");
			this.SubscribeUserChanges();
			this.userSettings=Pelvedor.IoC.ServiceLocator.Default.Resolve<MHI>(this.userContext.XU.Id);
		}
		private void OpenScannedCode(string code)
		{
			if(string.IsNullOrEmpty(code))
				return;
		
			code=code.Trim();
		
			Guid? customerId=	code.amt();
			if(customerId.HasValue)
			{
				ApplicationItem customerItem=this.ApplicationItem.CreateChild(HGI.R[$@"CSTitle"],typeof(VYU));
				customerItem.Arguments[$@"CustomerId"]=customerId;
				this.SignalScanned();
				this.BRI(customerItem);
				return;
			}
		
			if(CustomerCardController.CardUrlPattern.IsMatch(code))
			{
				Match match=CustomerCardController.CardUrlPattern.Match(code);
				customerId=	match.Groups[$@"customerid"].Value.ams();
		
				Guid personId=	match.Groups[$@"personid"].Value.ams();
				ApplicationItem personItem=this.ApplicationItem.CreateChild(this.CardCaption,typeof(SZU));
				personItem.Arguments[$@"CustomerId"]=customerId;
				personItem.Arguments[$@"PersonId"]=personId;
				this.SignalScanned();
				this.BRI(personItem);
			}
		}
		
		/// <summary>
		/// Created on first use and reused afterwards, so repeated taps pass the same child item to
		/// BRI; broadcastItem follows the same pattern.
		/// </summary>
		private ApplicationItem invitationItem;
		private void OpenInvitationRequest()
		{
			if(this.invitationItem==null)
			{
				this.invitationItem=this.ApplicationItem.CreateChild(HGI.R[$@"MenuRequestInvitation"],typeof(IZU));
				this.invitationItem.Widget=$@"Profile";
			}
		
			this.BRI(this.invitationItem);
		}
		
		private ApplicationItem broadcastItem;
		private void OpenBroadcast()
		{
			if(this.broadcastItem==null)
			{
				this.broadcastItem=this.ApplicationItem.CreateChild(this.CardCaption,typeof(XZU));
				this.broadcastItem.Widget=$@"Broadcast";
			}
		
			this.BRI(this.broadcastItem);
		}
		
		/// <summary>
		/// For a user passing BV(Employee), the value -1 or 10 is written; otherwise 20 or -1. For
		/// example, a non-employee seeing the card gets 20, which makes ShowsCustomerCard false.
		/// </summary>
		private void ToggleCardSetting()
		{
			if(this.CurrentUser.BV(IL.AuthorizationLevel.Employee))
				this.userSettings.UU($@"ShowKlantKaart",this.ShowsCustomerCard?-1:10);
			else
				this.userSettings.UU($@"ShowKlantKaart",this.ShowsCustomerCard?20:-1);
			this.RefreshContentAsync();
		}
		
		private void SubscribeUserChanges()
		{
			lock(this.OR)
			{
				// There is no null check here; InitializeUser has already thrown if XU is missing.
				this.CurrentUser.OL+=new System.EventHandler(this.OnUserChanged);
			}
		}
		private void UnsubscribeUserChanges()
		{
			lock(this.OR)
			{
				if(this.CurrentUser!=null)
					this.CurrentUser.OL-=new System.EventHandler(this.OnUserChanged);
			}
		}
		
		/// <summary>
		/// Returns the item unchanged once the pre-init flag reads true. Otherwise it ensures a
		/// broadcast child and a card child exist, retyping the item to ES when the card child is
		/// added. The user's employee check decides staff mode, unless a stored setting other than
		/// -1 overrides it with setting &gt;= 20. Staff mode puts the card first; otherwise the
		/// broadcast child comes first. For example, setting 10 gives broadcast order 0 and card
		/// order 1.
		/// </summary>
		public  static ApplicationItem PreInitializeWidget(ApplicationItem item)
		{
			if(item[$@"KlantKaartMenuPreInit"].T())
				return item;
		
			ApplicationItem broadcast=item.Children.FirstOrDefault(child=>child.ControllerType == typeof(XZU));
			if(broadcast == null)
			{
				broadcast=item.CreateChild(YDI.N(item[$@"Caption"],HGI.R[$@"CSTitle"]),typeof(XZU));
				broadcast.Widget=$@"Broadcast";
			}
		
			bool showStaffCard=AJI.JJI.H.XU.ApplicationUserInstance.BV(IL.AuthorizationLevel.Employee);
			int setting=AJI.JJI.H.J($@"ShowKlantKaart",-1).amu();
			if(setting!=-1)
				showStaffCard=setting >= 20;
		
			ApplicationItem card=item.Children.FirstOrDefault(child=>child.ControllerType == typeof(CustomerCardController));
			if(card == null)
			{
				item.ControllerType=typeof(ES);
				card=item.CreateChild($@"",typeof(CustomerCardController));
			}
			ApplicationItem movedItem=card.UpdateFrom(item,true,false,true);
			card.Caption=(showStaffCard?HGI.R[$@"MenuStaffCard"]:HGI.R[$@"MenuCustomerCard"]);
			card[$@"KlantKaartMenuPreInit"]=true.ToString();
			broadcast.Widget=$@"Broadcast";
		
			if(showStaffCard)
			{
				card.Order=0;
				broadcast.Order=1;
			}
			else
			{
				card.Order=1;
				broadcast.Order=0;
			}
			return item;
		}
		private void AddCardView(LinearLayout layout)
		{
			layout.AddView(this.cardView);
		}
		private void AddInvitationButton(LinearLayout layout)
		{
			layout.AddView(this.invitationButton);
		}
		private void CallBaseNBI()
		{
			base.NBI();
		}
		
		
		
		/// <summary>
		/// The scan is handed to WE.HU, and the gate stays closed for 1000 ms so a code held in
		/// front of the camera opens only once.
		/// </summary>
		private async void OnBarcodeScanned(ZXing.Result result)
		{
			if(this.isHandlingScan)
				return;
		
			this.isHandlingScan=true;
			WE.HU(()=>this.HandleScanResult(result));
			await Task.Delay(1000);
			this.isHandlingScan=false;
		}
		
		
		private void ReloadMenu()
		{
			AJI.EU=this.ApplicationItem.Parent;
			ApplicationItem parentItem=CustomerCardController.PreInitializeWidget(this.ApplicationItem.Parent);
		
			// Subscribing before WE.XU ensures OnMenuReloaded is in place when the reload raises
			// VL.U.
			VL.U+=new System.EventHandler<VL.RL>(this.OnMenuReloaded);
			WE.XU(this.ApplicationItem.Parent,false);
		}
		private bool isInitialized;
		private bool wasShowingCard;
		private async void RefreshContent()
		{
			await this.RefreshContentAsync();
		}
	}
}
