/*
 * Shows an introduction page in a web view with a sign-in button, and opens the attendees host
 * once the user is authorized. AMSetupControls finds both controls and subscribes the click
 * handler, so it must run before any click arrives. On a click, the handler checks the role
 * asynchronously and then takes one of three paths. An authorized user gets the item switched to
 * ATHostController and opened. A signed-in account without the role is offered a sign-out, and
 * anyone else just sees a message. PreInitializeWidget applies the same switch ahead of time, so
 * an already authorized user skips the introduction.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

namespace A
{
	[WidgetLayout( "Widgets/Attendees/Templates/ATIntroductionController.xml" )]
	[GK( "Attendees" )]
	internal sealed class ATIntroductionController : Pelvedor.WidgetBase
	{
		#region Construct
		// Members.
		private Pelvedor.DWButton SignInButtonView;
		private Pelvedor.Scripting.WebViewProxy IntroductionView;
		// Constructors.
		protected ATIntroductionController( System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer    ) : base( handle, transfer ) { }
		public ATIntroductionController() : base() { }
		#endregion
		#region WidgetController overrides
		/// <summary>
		/// Read from this widget's own settings on each access; AMSetupControls copies it into the
		/// web view once.
		/// </summary>
		internal string IntroductionAddress => this[ MBZ.I( 288832 ) ];
		protected override void
		AMSetupControls()
		{
			base.AMSetupControls();
			// Both controls are optional: when a lookup finds nothing, its field stays null and no
			// handler or address is set.
			var SignInButton = this.FindControl<Pelvedor.DWButton>( "DWButton-c55337bd-e549-45dc-9c07-e1a630a17b96" );
			if( SignInButton != null )
			{
				SignInButtonView = SignInButton;
				SignInButtonView.OnClick += OnSignInClicked;
			}
			var WebView = BaseLayoutTemplate.Controls[ "AttendeesIntroductionDoc" ] as Pelvedor.Scripting.WebViewProxy;
			if( WebView != null )
			{
				IntroductionView = WebView;
				IntroductionView.Value = IntroductionAddress;
			}
		}

		private async void
		OnSignInClicked( object sender, EventArgs e )
		{
			bool Logon;
			try
			{
				Logon = await Pelvedor.AppData.Services.IApplicationUserAccountService.IsInRoleAsync( Pelvedor.Environment.AuthorizationLevel.Authorized, true, MBZ.I( 45153 ) );
			}
			catch( Exception ex )
			{
				// A failed role check counts as not authorized, so control falls through to the
				// account-id test below.
				Logon = false;
				var by = CZ.H( MBZ.I( 580865 ), Pelvedor.Environment.AuthorizationLevel.Authorized, ex.ToString() );
			}
			if( Logon )
			{
				// The controller type is changed before ShowChild so the item is opened as the host.
				ApplicationItem.ControllerType = typeof( ATHostController );
				ShowChild( ApplicationItem, true );
				// Runs after ShowChild, so the host is already showing when the item is popped.
				ReloadApplicationItem();
			}
			else if( Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId != Guid.Empty )
			{
				// An account that is signed in but lacks the role gets a single button whose
				// callback signs the user out; the button index is ignored.
				ShowMessage( NZ.O[ MBZ.I( 219893 ) ], NZ.O[ MBZ.I( 580932 ) ], new string[] { NZ.O[ MBZ.I( 276656 ) ] },
				     Index => Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.SignOut() );
			}
			else
			{
				// With no account at all, the message has no buttons and no callback.
				ShowMessage( NZ.O[ MBZ.I( 219893 ) ], NZ.O[ MBZ.I( 581096 ) ], null, null );
			}
		}
		#endregion
		#region Static methods
		private void
		ReloadApplicationItem()
		{
			try
			{
				// Any exception from the reload is swallowed, because the host has already been
				// opened by ShowChild.
				Pelvedor.UIManager.Pop( ApplicationItem );
			}
			catch { }
		}

		/// <summary>
		/// Both checks must pass to switch to the host; otherwise the controller type is left
		/// unchanged and the introduction shows as usual.
		/// </summary>
		internal static void
		PreInitializeWidget( DPI applicationItem )
		{
			if( Pelvedor.AppData.Services.IApplicationUserAccountService.HasRequiredAuthorizationLevel( Pelvedor.Environment.AuthorizationLevel.Authorized ) )
			{
				if( QGI.MitaDex.VI.ApplicationUserInstance.AccountId != Guid.Empty )
				{
					applicationItem.ControllerType = typeof( ATHostController );
					return;
				}
			}
		}
		#endregion
	}
}
