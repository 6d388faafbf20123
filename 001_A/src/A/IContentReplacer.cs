namespace A {
    /// <summary>
    /// Interface for a View that replaces the content of the control.
    /// </summary>
    internal interface IContentReplacer {
        // The property defining the content of the Control
        Pelvedor.ServiceProvider Content { get; set; }
    }
}
