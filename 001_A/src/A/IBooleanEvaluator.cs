namespace A {
    /// <summary>
    /// Interface for a class that can determine whether a value is a Boolean, a Boolean Expression,
    /// a Boolean Placeholder (that would resolve in a Boolean value), or otherwise.
    /// </summary>
    internal interface IBooleanEvaluator {
        // True of the object is a <Boolean>, a <BooleanExpression> or a <BooleanPlaceholder>
        bool IsBoolean(object value);
        // True if the string is "true" or "false" (not case-sensitive), or if it an expression that represents a <Boolean>,
        // or a placeholder that will resolve in a string that represents a <Boolean>
        bool IsBoolean(string value);
        // True if the string is a boolean expression, i.e. a valid regex for <BooleanExpression>
        bool IsBooleanExpression(string value);
        // True if the string is a <Boolean> Placeholder, i.e. a valid regex for <BooleanPlaceholder>
        bool IsBooleanPlaceholder(string value);
        /// <summary>
        /// Resolves the value to a Boolean, including expressions and placeholders that IsBoolean
        /// accepts.
        /// </summary>
        bool Evaluate(IValidatableValue value);
        /// <summary>
        /// Same as above, but reads the value from a web service input parameter.
        /// </summary>
        bool Evaluate(Pelvedor.DataModel.WSInputParameter parameter);
    }
}
