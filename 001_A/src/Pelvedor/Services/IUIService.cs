using System;

namespace Pelvedor.Services
{
    /// <summary>
    /// Represents all methods related to displaying modal views, etc.
    /// </summary>
    internal partial interface IUIService
    {
        /// <summary>
        /// Closes all alert messages currently shown.
        /// </summary>
        void CloseAllAlertMessages();

        /// <summary>
        /// Dismisses the modal views.
        /// </summary>
        void DismissModalView(object controllerInstance);

        /// <summary>
        /// Dismisses the modal view with callback.
        /// </summary>
        /// <param name="controllerInstance">The controller instance.</param>
        /// <param name="callback">The callback.</param>
        void DismissModalViewWithCallback(object controllerInstance, Action callback);

        /// <summary>
        /// The optional arguments default to no click handler and cancelable false. Callers that
        /// omit them get an alert that is not cancelable and reports no button press.
        /// </summary>
        void ShowAlertMessage(string title, string message, string[] buttons, Action<int> onButtonClickHandler = null, bool cancelable= false);

        /// <summary>
        /// Shows the modal view.
        /// </summary>
        void ShowModalView(ApplicationItem applicationItem);

        /// <summary>
        /// Shows the modal view.
        /// </summary>
        void ShowModalView(ApplicationItem applicationItem, ModalViewOptions options);

        /// <summary>
        /// Shows the modal view.
        /// </summary>
        void ShowModalView(object controllerInstance);

        /// <summary>
        /// Shows the modal view.
        /// </summary>
        void ShowModalView(object controllerInstance, ModalViewOptions options);
    }
}
