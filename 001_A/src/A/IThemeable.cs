namespace A {
    /// <summary>
    ///     Interface meant for classes that need to be able to pick up the Style changes to the global app style node
    /// </summary>
    internal interface IThemeable {
        /// <summary>
        ///     Applies style properties in the current app theme to the control.
        /// </summary>
        void ApplyTheme();
    }
}
