/*
 * Drives an attendees search list. It builds two data providers: a GET query for attendees, and a
 * POST query for the current account's favorites. It also writes display settings into its own
 * entries and adds child items for a list and, conditionally, a search edit. InitializeWidget does
 * this on OnCreate, and again from QQK whenever either provider is missing. Each QQK also sets the
 * favorites-only flag, starts a refresh without awaiting it, and reruns the favorites query. The
 * favorites completion and failure handlers share two flags stored through QGI.JSI.D. Together
 * they limit the follow-up to the first success, and allow at most one failure message, which is
 * suppressed after a success.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Android.Views;
using Pelvedor.Scripting;

namespace A
{
	internal sealed class ATSearchController : KTK
	{
		#region Public constants

		internal const string IsFavoritesEnabledKey = "IsFavoritesEnabled";
		internal const string IsSearchEnabledKey = "IsSearchEnabled";

		#endregion
		#region Construct
		// Members.
		private OEK AttendeesProvider;
		private OEK FavoritesProvider;
		private string MessageTextValue;
		// Constructors.
		public ATSearchController( System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer ) : base( handle, transfer ) { }
		public ATSearchController() : base() { }
		#endregion
		#region Manage UI state
		public override void
		OnCreate( Android.OS.Bundle savedInstanceState )
		{
			base.OnCreate( savedInstanceState );

			InitializeWidget();
		}

		public override void
		QQK()
		{
			base.QQK();
			if( UNK != null )
			{
				// The literal matches IsSearchEnabledKey, and the value is compared with "True",
				// the string form of true. Any other value, including "true" in lower case or a
				// missing entry, clears ShowOnlyFavorites.
				UNK.ShowOnlyFavorites = ApplicationItem[ "IsSearchEnabled" ] == true.ToString();
				// The task is not awaited, so QQK goes on while the refresh runs.
				var Task = RefreshAsync();
			}
			// Rebuilds only when a provider is null, so repeated QQK calls reuse the existing
			// providers and their event subscriptions.
			if( ( FavoritesProvider == null ) || ( AttendeesProvider == null ) )
				InitializeWidget();
			// The favorites query runs on every QQK call, whether or not the providers were just
			// rebuilt.
			LoadFavorites();
		}
		#endregion
		#region Public properties
		/// <summary>
		/// The favorites URL appends "/attendeefavorites" to this, giving
		/// {ApiUrl}/attendees/attendeefavorites.
		/// </summary>
		internal string AttendeesUrl => string.Format( "{0}/attendees", QGI.MitaDex.ApiUrl );
		internal bool SearchEnabled => SK.R( DUI.Q( this[ MBZ.I( 287140 ) ], MBZ.I( 287171 ) ) );
		internal bool FavoritesEnabled => SK.R( DUI.Q( this[ MBZ.I( 287180 ) ], MBZ.I( 287171 ) ) );
		/// <summary>
		/// Caches the first non-empty result; if the lookup yields null or empty, it is repeated on
		/// the next read.
		/// </summary>
		internal string MessageText
		{
			get
			{
				if( string.IsNullOrEmpty( MessageTextValue ) )
					MessageTextValue = DUI.Q( this[ "MessageText" ], NZ.O[ MBZ.I( 287217 ) ] );

				return MessageTextValue;
			}
		}
		#endregion
		#region Manage widget state
		protected override void
		SKK()
		{
		}

		private void
		InitializeWidget()
		{
			CreateDataProviders();
			ConfigureWidget();
			EnsureChildItems();
		}

		private void
		CreateDataProviders()
		{
			// Both providers take their page-size and display-page settings from the same two
			// application widget entries; only the favorites query also sends the account id.
			AttendeesProvider = OEK.XE( ApplicationItem, ApplicationItem.Caption, AttendeesUrl, "OnSearchAttendees", "SearchAttendees", SK.aek( MBZ.I( 287518 ) ), PB.DataProviderMethod.GET );
			AttendeesProvider.be_ = true;
			AttendeesProvider.SetParameterValue( "PageSize", Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget[ MBZ.I( 286996 ) ] );
			AttendeesProvider.SetParameterValue( "NumberOfDisplayPages", Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget[ MBZ.I( 287040 ) ] );

			FavoritesProvider = OEK.XE( ApplicationItem.Caption + " Favorites", string.Format( "{0}/attendeefavorites", AttendeesUrl ), "OnSearchAttendees_Attendees_OnSearchFavoriteAttendees",
			                        "SearchFavoriteAttendees", PB.DataProviderMethod.POST );
			FavoritesProvider.SetParameterValue( "AccountId", Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId );
			FavoritesProvider.SetParameterValue( "PageSize", Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget[ MBZ.I( 286996 ) ] );
			FavoritesProvider.SetParameterValue( "NumberOfDisplayPages", Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget[ MBZ.I( 287040 ) ] );
			// The handlers are attached to the new provider instances each time
			// CreateDataProviders runs.
			FavoritesProvider.TO += OnFavoritesSearchCompleted;
			FavoritesProvider.HO += OnFavoritesSearchFailed;
		}

		private void
		OnFavoritesSearchFailed( object sender, TOK e )
		{
			// Returns if either flag is set, so no message appears after a success or a previous
			// failure. Otherwise it sets the failure flag and shows the message.
			if( SK.R( QGI.JSI.D.H( MBZ.I( 287891 ), false ) ) || SK.R( QGI.JSI.D.H( MBZ.I( 287912 ), false ) ) )
				return;

			QGI.JSI.D.V( MBZ.I( 287912 ), true );
			FZK( NZ.O[ MBZ.I( 219893 ) ], NZ.O[ MBZ.I( 287955 ) ], null, null );
		}

		private void
		OnFavoritesSearchCompleted( object sender, MOK e )
		{
			// Only the first success proceeds: the flag is set before qu.JN is called, and qu is
			// skipped when null.
			if( SK.R( QGI.JSI.D.H( MBZ.I( 287891 ), false ) ) )
				return;

			QGI.JSI.D.V( MBZ.I( 287891 ), true );
			if( qu != null )
				qu.JN( true );
		}

		private void
		ConfigureWidget()
		{
			base[ "WidgetIcon" ]   = TAI.ane( MBZ.I( 288107 ) );
			base[ MBZ.I( 120451 ) ]  = TAI.ane( MBZ.I( 288222 ) );

			base[ MBZ.I( 32968 ) ]  = FavoritesEnabled.ToString();
			// SearchMode and the related entry are written only when search is enabled; when it is
			// disabled, earlier values remain.
			if( SearchEnabled )
			{
				base[ "SearchMode" ]    = "AttendeeSelection";
				base[ MBZ.I( 251749 ) ]   = MBZ.I( 288388 );
			}
			base[ "MessageText" ] = MessageText;
			base[ MBZ.I( 252815 ) ] = "FullName";
		}

		private void
		EnsureChildItems()
		{
			// The list child is added only if no child has this widget id, compared ignoring case,
			// so repeated InitializeWidget calls don't duplicate it.
			if( ApplicationItem.Children.FirstOrDefault( Child => string.Equals( Child.WidgetId, MBZ.I( 120480 ), StringComparison.OrdinalIgnoreCase ) ) == null )
			{
				var ListItem                = ApplicationItem.UE( NZ.O[ MBZ.I( 288494 ) ], typeof( ATAttendeeController ) );
				ListItem.IsClientOnly       = false;
				ListItem.WidgetId           = MBZ.I( 120480 );
				ListItem.Widget             = "uv-list-view";
				ListItem[ "SyncToApplicationFromAttendees" ] = TAI.ane( MBZ.I( 288222 ) );
			}

			// The search-edit child needs a matching name in QGI.JSI.D.O, and no existing child
			// using the uv-search-edit widget.
			if( QGI.JSI.D.O.Any( ALP => string.Equals( ALP.Name, MBZ.I( 62833 ), StringComparison.OrdinalIgnoreCase ) ) )
			{
				if( ApplicationItem.Children.FirstOrDefault( Child => string.Equals( Child.Widget, "uv-search-edit", StringComparison.OrdinalIgnoreCase ) ) == null )
				{
					var SearchControlItem = ApplicationItem.UE( NZ.O[ MBZ.I( 288505 ) ], typeof( KTK ) );
					SearchControlItem.IsClientOnly = false;
					SearchControlItem.WidgetId = "ATSCI";
					SearchControlItem.Widget = "uv-search-edit";
					SearchControlItem[ "WidgetIcon" ] = TAI.ane( MBZ.I( 288569 ) );
					SearchControlItem[ "SearchMode" ] = string.Empty;
					SearchControlItem[ MBZ.I( 251749 ) ] = string.Empty;
					SearchControlItem[ "MessageText" ] = NZ.O[ MBZ.I( 288686 ) ];
					var AddlParams = RUI.I( RUI.I( SearchControlItem, "SetSearchCommands", this[ "SetSearchCommands" ] ),
					                        MBZ.I( 199495 ), MBZ.I( 288759 ) );
				}
			}
		}

		private void
		LoadFavorites()
		{
			// The call is not awaited; results arrive through the TO and HO handlers attached in
			// CreateDataProviders.
			var Maybe = FavoritesProvider.Execute();
		}
		#endregion
		#region Public methods
		/// <summary>
		/// Returns the task from auv so callers can await the refresh.
		/// </summary>
		internal Task RefreshAsync()
		{
			return auv();
		}
		#endregion
	}
}
