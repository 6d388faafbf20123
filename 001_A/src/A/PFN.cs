namespace A {
    /// <summary>
    ///     Encoder function that encodes the value of any type that is supported on a control to a string. The result of this
    ///     function
    ///     may be user-input, so it should be encoded as such. The input type should be retrieved from the fieldValue.GetType()
    /// </summary>
    /// <param name="fieldValue">The value to encode of any supported type on a control</param>
    /// <returns>The encoded value to be consumed by the application and/or as user-input</returns>
    internal delegate string FieldValueEncoder(object fieldValue);
}
