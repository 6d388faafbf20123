namespace A {
    /// <summary>
    /// Implemented by controls that carry the application item they display.
    /// </summary>
    internal interface IApplicationItemHolder {
        // The ApplicationItem for the control.
        Pelvedor.ApplicationItem ApplicationItem { get; set; }
    }
}
