/*
 * Gates the attendees list and forwards to AttendeesListController once the user is authorized.
 * PreInitializeWidget makes that switch up front when the user is already authorized and has a
 * non-empty account id. Otherwise OnLoaded awaits EnsureAuthorized, reloading as the list
 * controller on success and showing an alert on failure.
 */
using A;
using System;
using Android.Runtime;
using A.MitaDex.Mobile.CMS;
using A.MitaDex.Mobile;
using Valvonix.Signature;
using A.MitaDex.Services.Api;
using Pelvedor;
using Pelvedor.Scripting;
using A.MitaDex.Signature.Widgets;
using Valvonix.Signature.Modules;
using A.MitaDex.Mobile.Widgets.Contacts;

namespace Signature.Widgets.Attendees
{
	[ControllerViewIdentifier("Attendees")]
	[ViewTemplate ("Widgets/Attendees/Templates/ATIntroductionController.xml")]
	internal sealed class AttendeesIntroductionController : AppController
	{
		DWButton btnAuthorized;
		WebViewProxy WebViewCmsIntro;

		protected AttendeesIntroductionController (IntPtr handle, JniHandleOwnership ownership) : 
			base (handle, ownership)
		{
		}
		public AttendeesIntroductionController ()
		{
		}				

		private void OnCreate()
		{
			try
			{
				// Version-check failures are swallowed, so they never stop the reload that came
				// before.
				Functions.CheckVersion (ApplicationItem);
			}
			catch { }
		}

		internal string KBText { get { return this[Defines.KeyBottomText]; } }

		#region Management
		async void OnLoaded(object sender, EventArgs e)
		{
			bool isAuthorized = false;
			try
			{
				// An exception from the authorization call is logged and handled as not
				// authorized.
				isAuthorized = await SignatureApp.Current.EnsureAuthorized(CG.AuthorizationLevel.Authorized, true);
			} 
			catch(Exception ex)
			{
				isAuthorized = false;
				this.LogError ("Login.Authorized{0} : {1} ", CG.AuthorizationLevel.Authorized, ex.ToString ());
			}
			// On success, the item's controller type is swapped and the view reloaded before the
			// version check. A known account that fails gets an unsubscribe prompt, and an empty
			// account gets only a login error with no buttons.
			if (isAuthorized)
			{
				ApplicationItem.ControllerType = typeof(AttendeesListController);
				ReloadController (ApplicationItem, true);
				OnCreate ();
			}
			else if (SignatureApp.Current.ApplicationUserInstance.AccountId != Guid.Empty)
			{
				Alert (Localization.IntroductionLoginErrorTitle,
					Localization.IntroductionUnsubscribeMessage,
					new string[]{ Localization.PreferenceUnsubscribeButtonTitle }, 
					dummy =>
					{
						SignatureApp.Current.ApplicationUserInstance.Unsubscribe ();
					});
			}
			else 
			{
				Alert (Localization.IntroductionLoginErrorTitle, Localization.IntroductionLoginErrorMessage, null, null);
			}
		}

		internal static void PreInitializeWidget (ApplicationItem applicationItem)
		{
			if (SignatureApp.Current.IsAuthorized (CG.AuthorizationLevel.Authorized))
			{
				if (SignatureApp.Current.SignatureAppliacationUserInstance.AccountId != Guid.Empty)
				{
					applicationItem.ControllerType = typeof(AttendeesListController);

				}
			}
		}

		#endregion

	}
}
