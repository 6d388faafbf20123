namespace A {
    /// <summary>
    /// Base interface for dialog customizations
    /// </summary>
    internal interface IDialogCustomization {
        /// <summary>
        /// Called when the general appearance for dialogs is being established
        /// </summary>
        void ApplyAppearance();
    }
}
