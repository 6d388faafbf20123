namespace A {
    /// <summary>
    /// A control whose value is bound to data and validated.
    /// </summary>
    internal interface IDataBoundControl {
        Pelvedor.IControlDataBinding Binding { get; set; }
        object Value { get; set; }
        bool HasValue();
        /// <summary>
        /// Checks only the current value, while IsValid also takes the required state of the
        /// control into account.
        /// </summary>
        bool IsValueValid();
        // Whether the control and its properties are valid, taking into account whether the control has a value, and whether that value is valid
        bool IsValid();
        /// <summary>
        /// Message to show when validation fails.
        /// </summary>
        string GetErrorMessage();
        event System.Action ValueChanged;
        event System.Action Validated;
        event System.Action Disposed;
    }
}
