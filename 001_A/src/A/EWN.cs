/*
 * A screen that asks the user for a confirmation code, shows HTML text above the input, and checks
 * the code through the user account service. The public constructor resolves the session and
 * settings services, and it throws when the session has no G. OnWidgetStart loads the content,
 * sets up the field and the Next button, and attaches the click handler. While the screen is
 * shown, a back request cancels the confirmation. A valid code refreshes the user and closes the
 * screen with a broadcast, and a cancel closes it without one.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using System;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace A
{
    using N = OJK;

    [Pelvedor.UI.AMLayout(Resource.Layout.CCRegistrationConfirmationControllerTemplate)]
    [Pelvedor.UI.AMRootID(Resource.Id.pnlContainer)]
    sealed class EWN : Pelvedor.WidgetBase
    {
        Pelvedor.DWWebView contentWebView;
        Android.Widget.EditText confirmationCodeEdit;
        Pelvedor.DWButton nextButton;

        Pelvedor.Services.IApplicationService session;
        Pelvedor.Services.IApplicationSettingsService registration;

        public EWN()
        {
            // Resolving the services here makes a missing session fail during construction, before
            // OnWidgetStart runs.
            InitializeSession();
        }

        /// <summary>
        /// This JNI handle constructor skips InitializeSession, so session and registration stay
        /// null for instances created this way.
        /// </summary>
        protected EWN(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        [Pelvedor.UI.AMLayoutID(Resource.Id.dwWebView)]
        protected Pelvedor.DWWebView wvContent
        {
            get { return contentWebView; }
            set { contentWebView = value; }

        }

        [Pelvedor.UI.AMLayoutID(Resource.Id.btnTwitter_7f0c00a5)]
        protected Android.Widget.EditText editConfirmationCode
        {
            get { return confirmationCodeEdit; }
            set { confirmationCodeEdit = value; }
        }

        [Pelvedor.UI.AMLayoutID(Resource.Id.btnNext)]
        protected Pelvedor.DWButton btnNext
        {
            get { return nextButton; }
            set { nextButton = value; }
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            wvContent.ContentStyle = N.N(15252);
            wvContent.LoadHtml(ContentHtml, false);

            editConfirmationCode.SetBorder(Color.Black, 1);
            editConfirmationCode.Hint = L.S[N.N(246693)];

            btnNext.ajh(L.S[N.N(246762)], false);
            btnNext.KHL += OnNextClick;
        }

        public override void OnShow()
        {
            base.OnShow();
            // Paired with the removal in OnHide, this means only a visible screen reacts to back
            // requests.
            BX.N += OnBackRequested;
        }

        public override void OnHide()
        {
            base.OnHide();
            BX.N -= OnBackRequested;
        }

        bool OnBackRequested()
        {
            CancelConfirmation();

            return false;
        }

        void OnNextClick(object sender, System.EventArgs e)
        {
            // Hides the soft keyboard for the code field before the code is submitted.
            var inputManager = (InputMethodManager)Context.GetSystemService(N.N(22473));
            var hidden = inputManager.HideSoftInputFromWindow(editConfirmationCode.WindowToken, HideSoftInputFlags.None);

            ConfirmCode(editConfirmationCode.Text);
        }

        protected string ContentHtml
        {
            // Uses the widget's stored content value, falls back to DefaultContent when it is null
            // or empty, and then applies a regex replacement to the result.
            get { return Regex.Replace(BasicExtensions.OrWhenNullOrEmpty(this[N.N(246805)], DefaultContent), N.N(246874), N.N(3159)); }
        }

        protected string DefaultContent
        {
            get { return L.S[N.N(246887)]; }
        }

        protected string ConfirmationCodeHint
        {
            get { return L.S[N.N(246693)]; }
        }

        internal Action DPN
        {
            // Returns null when no value is stored, and also when the stored value is not an
            // Action.
            get { return CSL.Q<object>(ApplicationItem, N.N(247147), null) as Action; }
            set { ApplicationItem.Arguments[N.N(247147)] = value; }
        }

        void InitializeSession()
        {
            session = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationService>();

            if (session.G == null)
                throw new InvalidOperationException(N.N(243587));

            // The settings service is resolved with session.G's Id as its key, which is why G must
            // be checked first.
            registration = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationSettingsService>(session.G.Id);
        }

        /// <summary>
        /// Because this is async void, OnNextClick returns at the first await, and exceptions
        /// thrown here do not reach that caller.
        /// </summary>
        async void ConfirmCode(string code)
        {
            // Empty or whitespace-only input shows a message without calling the verification
            // service.
            if (string.IsNullOrWhiteSpace(code))
            {
                ShowMessage(L.S[N.N(0)], L.S[N.N(577183)]);
                return;
            }

            ShowActivityIndicator();

            // OnConfirmationError is passed as the error callback, and the returned bool alone
            // chooses the branch.
            if (await AppData.Services.IApplicationUserAccountService.VerifyAsync(code, OnConfirmationError))
            {
                // The user instance is updated before the screen closes with confirmed set to
                // true.
                await session.G.ApplicationUserInstance.Update();

                HideActivityIndicator();

                CloseScreen(true);
            }
            else
            {
                // The indicator is hidden on both branches, so the failure message is not shown
                // over it.
                HideActivityIndicator();

                ShowMessage(L.S[N.N(218745)], L.S[N.N(577256)]);
            }
        }

        void OnConfirmationError(int code, string message, string details)
        {
            var error = YK.H(N.N(247188), code, message, details);
        }

        void CancelConfirmation()
        {
            registration.W();

            // Passing false closes the screen without sending the close broadcast.
            CloseScreen(false);
        }

        void CloseScreen(bool confirmed)
        {
            // Only a confirmed close sends the close broadcast; a cancelled one just closes.
            if (confirmed)
                CloseBroadcastReceiver.Send(Context);

            Finish();
        }
    }
}
