/*
 * Form screen that sends its input through a webservice found by the "DataProviderId" property.
 * Handlers are attached to the service when the screen is shown and detached when it is hidden.
 * They lock the submit button while a request runs, show progress, and on failure, cancellation or
 * missing required fields re-enable it. On success the user goes to the link in ThankYouMessage
 * or, without one, to a thank-you child, and the input is reset.
 */
using System;
using MitaDex;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Views.InputMethods;
using Pelvedor.UI;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using System.Json;
using System.Security.Cryptography;

namespace Pelvedor.Widgets.Form
{
	[Widget("Form", 0, "form")]
	[AMLayout(2131361921)]
	[AMRootID (Resource.Id.pageContainerList)]
	class FormController : Pelvedor.Widgets.DataList.DLDetailController
	{
		AMWebservice dataProvider;

		protected FormController (IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
			: base (ptr, ownership)
		{
		}

		public FormController ()
		{
		}

		public override void OnShow ()
		{
			AttachEvents ();
			base.OnShow ();
		}

		public override void OnHide ()
		{
			DetachEvents ();
			base.OnHide ();
		}

		public override void OnPause ()
		{
			base.OnPause ();
			UIManager.HideKeyboard ();
		}
		
		/// <summary>
		/// Cached after the first successful lookup; with no id or no match it returns null and
		/// looks up again on the next call.
		/// </summary>
		internal AMWebservice DataProvider 
        {
            get 
            {
                if (dataProvider == null)
                {
                    var service = (this ["DataProviderId"]).DBGuidNull ();

                    if (service.HasValue)
                        dataProvider = AppData.MitaDex.DreamApp.GetWebserviceById (service.Value);
                }
                return dataProvider;
            }
        }
		
		internal string ThankYouTitle {
			get {
				return this ["ThankYouTitle"].OrWhenNullOrEmpty (L.S["Thank you"]);
			}
		}
		
		internal string ThankYouMessage {
			get {
				return this ["ThankYouMessage"];
			}
		}

		protected override Task SetupForm ()
		{
			return base.SetupForm ();
		}

		void AttachEvents ()
		{
			// Detaching first keeps a repeated OnShow from subscribing the handlers twice;
			// removing a handler that was never added does nothing.
			DetachEvents ();
			
			var service = DataProvider;
			if (service != null) {
				service.OnPreExecute += HandleWebServicePreExecute;
				service.OnProgress += HandleWebServiceProgress;
				service.OnSuccess += HandleWebServiceSuccess;
				service.OnFailure += HandleWebServiceFailure;
				service.OnCancelled += HandleWebServiceCancelled;
				service.OnInvalidInputParameters += HandleWebServiceInvalidParameters;
			}
		}

		void DetachEvents ()
		{
			var service = DataProvider;
			if (service != null) {
				service.OnPreExecute -= HandleWebServicePreExecute;
				service.OnProgress -= HandleWebServiceProgress;
				service.OnSuccess -= HandleWebServiceSuccess;
				service.OnFailure -= HandleWebServiceFailure;
				service.OnCancelled -= HandleWebServiceCancelled;
				service.OnInvalidInputParameters -= HandleWebServiceInvalidParameters;
			}
		}

		void HandleWebServiceFailure (object sender, AMWebserviceOnFailedEventArgs e)
		{
            var service = ServiceLocator.Default.Resolve<Services.IMessageService>();

            // Failure shows a message, resets progress to zero and re-enables submit so the user
            // can retry.
            service.ShowMessage(L.S["Something went wrong"], L.S["We couldn't process your input, maybe you are offline or we might be running into some technical issues."]);
			HandleWebServiceProgressInternal (0.0f);
			UpdateSubmitButtonState (true);
		}
		
		void HandleWebServiceSuccess (object sender, AMWebserviceOnSuccessEventArgs e)
		{
			// When ThankYouMessage parses as a single link, that link is opened instead of the
			// thank-you screen.
			var link = Validation.TryParseSingleBlockUrl(ThankYouMessage);

			UIManager.Execute (() => {
				
				if(!string.IsNullOrEmpty(link))
					UIManager.NavigateTo(link);
				else 
					ShowFinishController();

                // Input is cleared after either outcome, which also resets progress and re-enables
                // submit.
                ClearInput ();
			});
		}
		
		void HandleWebServiceCancelled (object sender, EventArgs e)
		{
			UpdateSubmitButtonState (true);
		}
		
		void ClearInput ()
		{
			ScreenProxy.Reset ();
			HandleWebServiceProgressInternal (0.0f);
			UpdateSubmitButtonState (true);
		}
		
		void HandleWebServicePreExecute (object sender, EventArgs e)
		{
			HandleWebServicePreExecuteInternal ();
		}
		
		void HandleWebServiceProgress (object sender, AMWebserviceProgressEventArgs e)
		{
			// Percentage arrives as 0-100: 45 becomes 0.45 here and 45 again for SetProgress.
			HandleWebServiceProgressInternal (e.Percentage / 100f);
		}

		void HandleWebServiceInvalidParameters (object sender, EventArgs e)
		{
            var service = ServiceLocator.Default.Resolve<Services.IMessageService>();

            service.ShowMessage(AppData.MitaDex.DreamApp.Name, L.S["Please fill out all the required fields."]);

			HandleWebServiceProgressInternal (0.0f);
			UpdateSubmitButtonState (true);
		}
		
		ApplicationItem GetThankYouController ()
		{
			// The title falls back to the item caption when ThankYouTitle is null.
			var applicationItem = ApplicationItem.CreateChild (this["ThankYouTitle"] ?? ApplicationItem.Caption, typeof(CFFinishController));
			applicationItem.CopyProperties();
			return applicationItem;
		}
		
		void HandleWebServicePreExecuteInternal ()
		{
			UpdateSubmitButtonState (false);
		}
		
		void HandleWebServiceProgressInternal (float percentage)
		{
			SetProgress ((int)(percentage * 100));
		}

		/// <summary>
		/// Runs on the UI thread and hides the keyboard whenever the button is found; a missing
		/// btnSubmit is ignored.
		/// </summary>
		void UpdateSubmitButtonState (bool enabled)
		{
			UIManager.Execute (() => 
			{
				var button = layout.FindControl<Button> ("btnSubmit");

				if (button != null) { 
					UIManager.HideKeyboard ();
					button.Enabled = enabled;
				}
			});
		}
		
		void ShowFinishController ()
		{
			// Pops this item first, then shows the thank-you child.
			UIManager.Pop (ApplicationItem);
			ShowChild (GetThankYouController (), true);
		}
	}
}
