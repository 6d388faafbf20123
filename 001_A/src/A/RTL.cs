namespace A
{
    /// <summary>
    /// Function type for conversion of an instance of the source type to an instance of the specified target type
    /// </summary>
    /// <typeparam name="T">Result type</typeparam>
    /// <param name="input">Instance of the source type</param>
    /// <returns>Instance of the specified target type</returns>
    internal delegate T ObjectConverter<T>(object input);
}
