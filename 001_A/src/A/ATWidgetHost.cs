using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using static Pelvedor.AndroidExtensions;
using Pelvedor;
using Pelvedor.Services;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// Tabbed host with a search tab, an optional favorites filter tab, and an optional messaging
	/// tab carrying a badge.
	/// </summary>
	internal sealed class ATHostController : FII
	{
		#region Members
		private LW MessagingBadge;
		private DPI SearchItem, MessagingItem;
		private object SearchTab, FavoritesTab, MessagingTab;

		#endregion
		#region Construct
		// Constructors.
		public ATHostController( System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer ) : base( System.IntPtr.Zero, transfer ) { }
		public ATHostController() : base() { }
		#endregion
		#region Lifecycle
		public override void
		OnCreate( Android.OS.Bundle savedInstanceState )
		{
			base.OnCreate( savedInstanceState );
			if( XY.Q<DPI>( ApplicationItem.Children ) )
				InitializeTabs();
		}

		protected override NHI
		ROK()
		{
			var R = base.ROK();
			R.D = 11.4f;
			R.R = Pelvedor.DWAlignment.ScaleToFill;
			R.C = Pelvedor.DWPadding.av_;
			R.N = ApplicationItem.XE.GetCustomButtonImage( DWButtonType.TabHeaderButton, MBZ.I( 227710 ) );
			R.Q = 5;
			return R;
		}

		public override void
		QQK()
		{
			base.QQK();
			// Every QQK starts a new background badge update.
			JN(); StartMessagingStatusUpdate();
		}

		protected DPI
		AddTab( DPI item )
		{
			return base.YOK( item );
		}

		protected DPI
		AddFilterTab( string caption, string image )
		{
			// The favorites tab is a copy of the search item with the search flag set to "True".
			// That flag is what makes the search controller show only favorites.
			var Item = DT.Q( SearchItem.XE() );
			Item.Caption = caption;
			Item.Image = image;
			Item[ "IsSearchEnabled" ] = true.ToString();
			Item[ "MessageText" ] = NZ.O[ MBZ.I( 288919 ) ];
			return YOK( Item );
		}
		#endregion
		#region Public properties
		private LW MessagingBadgeView
		{
			get
			{
				if( AndroidExtensions.Z( this ) ) return null;
				if( AndroidExtensions.ajd( MessagingBadge ) )
					CreateMessagingBadge();
				return MessagingBadge;
			}
		}
		#endregion
		#region Private methods completing lifecycle
		private void
		CreateMessagingBadge()
		{
			// The tab index is the messaging item's position in Children. If that tab is not a
			// ViewGroup, no badge is created.
			if( TabBar.GetTab( ApplicationItem.Children.IndexOf( MessagingItem ) ) is ViewGroup VG )
			{
				MessagingBadge = new LW( RAK );
				MessagingBadge.SetBackgroundColor( Color.Red );
				MessagingBadge.SetTextColor( Color.White );
				MessagingBadge.Gravity = GravityFlags.Center;
				// The badge starts as "0" and stays Gone until an update changes it.
				MessagingBadge.BPK = "0";
				AndroidExtensions.Z( MessagingBadge, 5 );
				MessagingBadge.LayoutParameters = new FrameLayout.LayoutParams( ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent ) { Gravity = GravityFlags.Right };
				MessagingBadge.Visibility = ViewStates.Gone;
				VG.AddView( MessagingBadge );
			}
		}

		private void
		StartMessagingStatusUpdate()
		{
			// This catch only covers starting the task. Exceptions thrown inside
			// UpdateMessagingBadgeAsync are not caught here.
			try { var Pending = Task.Run( UpdateMessagingBadgeAsync ).ConfigureAwait( false ); }
			catch( Exception e ) { var by = CZ.H( "Error:: attendee messaging service initialization failed to execute due to error. Details::\n{0}", e.ToString() ); }
		}

		private async Task
		UpdateMessagingBadgeAsync()
		{
			if( AndroidExtensions.Z( this ) ) return;
			// MessagingItem is set only in InitializeTabs, and only when a messaging item exists.
			if( MessagingItem == null ) return;
			var MessagingEnabled = await KMK.RAK( MessagingItem );
			SF.BI( () =>
			{
				var Badge = AndroidExtensions.NotDestroyed<LW, View>( MessagingBadgeView, View => AndroidExtensions.Z( View, MessagingEnabled, true ) );
			} );
		}
		#endregion

		#region 
		/// <summary>
		/// Both flags are stored as bool.ToString() text and read back through SK.R.
		/// </summary>
		internal bool FavoritesEnabled {
			get {
				return SK.R( this[ MBZ.I( 287180 ) ] );
			}

			set {
				this[ MBZ.I( 287180 ) ] = value.ToString();
			}
		}

		internal bool SearchEnabled {
			get {
				return SK.R( this[ MBZ.I( 287140 ) ] );
			}

			set {
				this[ MBZ.I( 287140 ) ] = value.ToString();
			}
		}
		#endregion
		#region Widget state management
		private void
		InitializeTabs()
		{
			SearchItem = ApplicationItem.Children.FirstOrDefault( item => item.ControllerType == typeof( ATSearchController ) );
			if( SearchItem == null )
			{
				var Children = ApplicationItem.Children.ToArray();
				SearchItem = ApplicationItem.UE( ApplicationItem.Caption, typeof( ATSearchController ) );
				// The application image is used when the search item has no image of its own.
				SearchItem.Image = EnsureColorableImage( SearchItem[ MBZ.I( 289048 ) ] ) ?? ApplicationItem.Image;
				SearchItem.Widget = ApplicationItem.Widget;
				SearchItem.WidgetId = ApplicationItem.WidgetId;
				RUI.I( RUI.I( RUI.I( SearchItem, MBZ.I( 287180 ), FavoritesEnabled ), MBZ.I( 287140 ), SearchEnabled ), "IsHidden", false );
				SearchItem.Children = Children.ToList();
				foreach( var Item in SearchItem.Children ) Item.Parent = SearchItem;
			}

			// Tab order is search, then favorites if enabled, then messaging if found.
			SearchTab = AddTab( SearchItem );
			if( FavoritesEnabled )
				FavoritesTab = AddFilterTab( DUI.Q( this[ MBZ.I( 289083 ) ], NZ.O[ MBZ.I( 289114 ) ] ),
				    EnsureColorableImage( ApplicationItem.XE.GetCustomButtonImage( DWButtonType.FavoriteActive, null ) ) );

			MessagingItem = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault( Item => string.Equals( Item.WidgetId, "__AttendeesHostMessaging", StringComparison.OrdinalIgnoreCase ) );
			if( MessagingItem != null )
				MessagingTab = AddTab( MessagingItem );
		}

		protected string
		EnsureColorableImage( string imageId )
		{
			// Null or empty is returned unchanged. Any other value must parse as a Guid, otherwise
			// Guid.Parse throws.
			if( string.IsNullOrEmpty( imageId ) ) return imageId;
			var id = Guid.Parse( imageId );
			if( QGI.MitaDex != null )
				if( QGI.MitaDex.VI != null )
					if( QGI.MitaDex.VI.PelveDorImages != null )
					{
						// An existing image entry is reused, or one is added, so repeated calls do
						// not add duplicates for an id.
						var E = QGI.MitaDex.VI.PelveDorImages.FirstOrDefault( O => O.Id == id );
						if( E == null )
						{
							E = new TEK() { Id = id };
							QGI.MitaDex.VI.PelveDorImages.Add( E );
						}
						E.CanChangeColor = true;
					}
			return imageId;
		}

		internal static void
		PreInitializeWidget( DPI applicationItem )
		{
			// With no account id, the item opens as the introduction screen instead.
			if( QGI.MitaDex.VI.ApplicationUserInstance.AccountId == Guid.Empty )
			{
				applicationItem.ControllerType = typeof( ATIntroductionController );
				return;
			}
		}
		#endregion
	}

	internal sealed class ATAttendeeController : EVK
	{
		private ControlProxy MessagingControl;
		private Pelvedor.DWButton MessagingButton, OpenMessagesButton;
		
		public ATAttendeeController() : base()
		{}

		/// <summary>
		/// The comparison ignores case, so a stored id in upper case still matches the current
		/// account id's Guid text.
		/// </summary>
		protected bool IsOwnProfile => string.Equals( SK.aen( RAK.GetValue( MBZ.I( 206178 ) ) ), Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId.ToString(), StringComparison.OrdinalIgnoreCase );

		protected string OwnerId => SK.aen( RAK.GetValue( MBZ.I( 206178 ) ) );
		protected string FullName => SK.aen( RAK.GetValue( "FullName" ) );

		protected override async void
		IZK()
		{
			await VPK();
			base.IZK();

			MessagingButton = UA.QI<Pelvedor.DWButton>( "AttendeesMessagingButton" );
			MessagingButton.PDI += OnMessagingClicked;
			MessagingControl = UA.V<ControlProxy>( "AttendeesMessagingButton" );
			// The chat button is hidden when chat is disabled or when the profile is the user's
			// own.
			MessagingControl.Visible = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.IsChatEnabled && !IsOwnProfile;

			OpenMessagesButton = UA.QI<Pelvedor.DWButton>( "ATMessagingOpenMessagesButton" );
			OpenMessagesButton.PDI += OnOpenMessagesClicked;
		}

		private void
		OnMessagingClicked( object sender, EventArgs e ) => OpenMessaging();
		private void
		OpenMessaging()
		{
			var HostMessaging = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault( Item => string.Equals( Item.WidgetId, "__AttendeesHostMessaging", StringComparison.OrdinalIgnoreCase ) );
			if( HostMessaging != null )
			{
				// An existing conversation with this owner is reused. A new one gets the
				// attendee's full name as its caption.
				var Conversation = HostMessaging.Children.FirstOrDefault( IsOwnerConversation );
				if( Conversation == null )
				{
					Conversation = KMK.RAK( HostMessaging, OwnerId );
					Conversation.Caption = FullName;
				}
				AZK( Conversation, true );
			}
		}

		private void
		OnOpenMessagesClicked( object sender, EventArgs e ) => OpenMessages();
		private void
		OpenMessages()
		{
			// For example, a Name of "Hall A" gives the caption "Hall A (Chatroom)".
			var Caption = $"{RAK.Name} (Chatroom)";
			var OpenMessagesItem = RUI.Q( RUI.Q( ApplicationItem.UE( NZ.O[ MBZ.I( 289133 ) ], typeof( ATNotesController ) ), "MessagingMessageItemMessageId", RAK.Id ), Caption, RAK.Id );
			AZK( OpenMessagesItem, true );
		}

		private bool
		IsOwnerConversation( DPI item )
		{
			return string.Equals( item[ MBZ.I( 235672 ) ], OwnerId, StringComparison.OrdinalIgnoreCase );
		}
	}

}
