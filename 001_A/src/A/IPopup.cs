namespace A {
    /// <summary>
    /// Interface for a popup
    /// </summary>
    internal interface IPopup {
        // Present the popup.
        void Present(Pelvedor.ApplicationItem item, FOL url);
    }
}
