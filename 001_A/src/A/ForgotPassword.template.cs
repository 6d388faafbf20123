/*
 * Screen for requesting a password reset by username. Setup binds the text field to a required,
 * email-typed input parameter, wires the send button and loads an HTML text into the web view. On
 * click, the screen's validation gates the request, and the awaited reset call runs behind an
 * activity indicator. Its boolean result chooses the message to show. A success message finishes
 * the screen when it is closed. A static factory registers this screen as a child item under a
 * parent.
 */
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
    [CN("__UserRegistrationForgotPassword")]
    [WN("Widgets/Login/ForgotPasswordTemplate.xml")]
    [EN("7E2CB463-2CC1-4A4D-B422-226D6BB52B7E")]
    internal sealed class CEN : OO
    {
        private DWTextField usernameField;
        private DWWebView webView;
        private DWButton sendButton;

        protected override void AMSetupControls()
        {
            base.AMSetupControls();
            this.usernameField = this.FindControl<DWTextField>("Username");
            this.usernameField.ParameterBinding = new Pelvedor.DataModel.WSInputParameter()
            {
                Name = "Username",
                DataTypeId = Pelvedor.Environment.DataTypes.Email,
                IsRequired = true
            };
            this.sendButton = this.FindControl<DWButton>("Button");
            this.sendButton.KHL += this.OnSendButtonClick;
            this.webView = this.FindControl<DWWebView>("WebView");
            this.webView.LoadHtml(AK.J["ForgotPassword.html"], false);
        }

        /// <summary>
        /// This is async void because it is an event handler. The indicator is hidden on both
        /// result branches before the message is shown.
        /// </summary>
        private async void OnSendButtonClick(object sender, System.EventArgs e)
        {
            if (!((OO)this).ScreenProxy.Validate())
            {
                this.ShowMessage(string.Empty, AK.J["El nombre ingresado o usuario es incorrecto."], null, null);
            }
            else
            {
                ShowActivityIndicator(null);
                if (await AppData.Services.IApplicationUserAccountService.ResetPasswordAsync(BN.aeo(this.usernameField.GetValue())))
                {
                    HideActivityIndicator();
                    ShowMessage(AK.J["Sucesso"], AK.J["Um e-mail com uma nova senha temporaria foi enviado para voce"], null, OnSuccessMessageClosed);
                }
                else
                {
                    HideActivityIndicator();
                    ShowMessage(AK.J["Atenção"], AK.J["Não foi possivel encando encontrar o usuario informado"], null, null);
                }
            }
        }

        /// <summary>
        /// Creates a child item of parent whose controller type is this screen, then sets its item
        /// template, widget name and widget id before returning it.
        /// </summary>
        [UN("CreateChangePasswordApplicationItem")]
        internal static GPL CreateChangePasswordApplicationItem(GPL parent, string caption, string argument)
        {
            PEL.Q("Login.ResumeOrder", parent);
            caption = GSL.Q(caption, AK.J["My page"]);
            GPL m = parent.BT(caption, typeof(global::A.CEN));
            m["ItemTemplate"] = "Container";
            m.Widget = "UserRegistrationForgotPassword";
            m.WidgetId = "ULy3dZ9Y40iNXZ2Vd5ZUFA";
            return m;
        }

        /// <summary>
        /// Passed as the close callback of the success message only, so dismissing that message
        /// ends the screen.
        /// </summary>
        private void OnSuccessMessageClosed(int buttonIndex)
        {
            Finish();
        }
    }
}
