namespace A {
    /// <summary>
    ///     Marker interface for Views that correspond to a type of list. When a type of list can be iterated,
    ///     the ID of the type of list will be used to distinguish between controls that should share the index
    ///     from each other
    /// </summary>
    internal interface IListTypeView {
        /// <summary>
        /// Controls with the same list type id share one iteration index, and different ids keep
        /// separate indexes.
        /// </summary>
        string ListTypeId { get; }
    }
}
