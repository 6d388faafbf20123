/*
 * Screen for requesting a password reset. The user enters an email address, and the button
 * validates the screen and calls the account service. A message reports the outcome, and the
 * screen closes after a success message is answered. A static helper creates the child item that
 * opens this screen.
 */
using System;
using MitaDex;
using System.Json;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;

using static Pelvedor.Environment;


namespace Pelvedor.Widgets.Login
{
	[Widget("__UserRegistrationForgotPassword")]
	[PelvedorID("7E2CB463-2CC1-4A4D-B422-226D6BB52B7E")]
	[WidgetLayout(@"Widgets/Login/ForgotPasswordTemplate.xml")]
	class ForgotPasswordController : WidgetBase
	{
		DWTextField txtEmailAddress;
		DWWebView wvDescription;
		DWButton btnForgotPassword;

		protected override void AMSetupControls () 
		{
			base.AMSetupControls ();
			
			txtEmailAddress = FindControl<DWTextField> ("txtEmailAddress");

			// The field is bound as a required parameter named emailaddress with the email data
			// type.
			txtEmailAddress.ParameterBinding = new WSInputParameter { 
				Name = "emailaddress", 
				DataTypeId = Environment.DataTypes.Email, 
				IsRequired = true 
			};

			btnForgotPassword = FindControl<DWButton> ("btnForgotPassword");
			btnForgotPassword.OnClick += HandleForgotPasswordButtonClicked;

			wvDescription = FindControl<DWWebView> ("wvDescription");
			
			wvDescription.LoadHtml (L.S ["Please fill in your email address to request a new password for your account."], false);
		}

		async void HandleForgotPasswordButtonClicked (object sender, EventArgs e) 
		{
			if (!ScreenProxy.Validate ()) {
				ShowMessage (string.Empty, L.S ["Please fill in your email address"]);
				return;
			}

			// The indicator is hidden in both branches before any message appears.
			ShowActivityIndicator ();

			if (await AppData.Services.IApplicationUserAccountService.ResetPasswordAsync (txtEmailAddress.GetValue ().DBString ())) {
				HideActivityIndicator ();

				// Finish runs from the message callback, so the screen closes only after the
				// success message is answered.
				ShowMessage (L.S ["Your password has been reset"], L.S ["We've sent you an email with a new temporary password."], null, (int arg) => 
				{
					Finish ();
				});
			}

			else {
				HideActivityIndicator ();
				ShowMessage (L.S ["Something went wrong"], L.S ["We couldn't reset your password."]);
			}
		}

		/// <summary>
		/// Requires a parent item and uses "Forgot password" when no caption is given; description
		/// is not used.
		/// </summary>
		[PelvedorMethod("CreateChangePasswordApplicationItem")]
		static internal ApplicationItem CreateChangePasswordApplicationItem(ApplicationItem parentApplicationItem, string caption, string description)
		{
			Arg.NotNull("parentApplicationItem", parentApplicationItem);
			caption = caption.OrWhenNullOrEmpty(L.S["Forgot password"]);
			
			ApplicationItem _applicationItem = parentApplicationItem.CreateChild(caption, typeof(ForgotPasswordController),new KeyValuePair<string,string>[]{});

			// Ads are turned off, and Widget and WidgetId match this class's Widget and PelvedorID
			// attributes.
			_applicationItem["ad.type"] = "none";
			_applicationItem.Widget = "__UserRegistrationForgotPassword";
			_applicationItem.WidgetId = "7E2CB463-2CC1-4A4D-B422-226D6BB52B7E";
			
			return _applicationItem;		
		}
	}
}
