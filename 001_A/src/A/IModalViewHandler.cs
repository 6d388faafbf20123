namespace A {
    /// <summary>
    ///     Handles an event of the Pelvedor.Views.Android.ModalView confirm and cancel buttons.
    /// </summary>
    internal interface IModalViewHandler {
        /// <summary>
        /// Called when the modal's confirm button is pressed.
        /// </summary>
        void OnConfirm(Pelvedor.ApplicationItem item);
    }
}
