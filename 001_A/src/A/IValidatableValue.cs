namespace A
{
    /// <summary>
    /// Interface for a value with state relating to validity, required state and parameter bindings
    /// </summary>
    internal interface IValidatableValue
    {
        /// <summary>
        /// Whether a value must be present.
        /// </summary>
        bool IsRequired { get; set; }
        string DataType { get; set; }
        /// <summary>
        /// Web service parameter this value is bound to, which Bind applies.
        /// </summary>
        Pelvedor.DataModel.WSInputParameter ParameterBinding { get; set; }
        void Bind();
        bool Validate();
        /// <summary>
        /// Gives the error message when validation fails.
        /// </summary>
        bool Validate(out string errorMessage);
        /// <summary>
        /// Clears the value.
        /// </summary>
        void Reset();
        /// <summary>
        /// Current value.
        /// </summary>
        object GetValue();
    }
}
