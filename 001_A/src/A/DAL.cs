namespace A {
    /// <summary>
    /// Function type for convertion of an instance of T to an array of bytes
    /// </summary>
    /// <typeparam name="T">Type of the input data</typeparam>
    /// <param name="input">Instance of T containing the data to convert</param>
    /// <returns>Array of bytes representing the input value</returns>
    internal delegate byte[] ToBytesConverter<T>(T input);
}
