namespace A {
    /// <summary>
    /// Key names shared by edit views, kept here so the writer and the reader use the same string.
    /// </summary>
    internal static class EditViewKeys {
        /// <summary>
        ///     Url property name on the EditX view, where the url of the template for creating a new entity
        ///     is stored
        /// </summary>
        internal const string UrlPropertyName = "__url";
    }
}
