namespace A {
    /// <summary>
    /// Interface definition for operators
    /// </summary>
    internal interface IOperator {
        // Take the value and return the result
        object Apply(object value);
    }
}
