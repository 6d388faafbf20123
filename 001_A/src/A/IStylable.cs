namespace A {
    /// <summary>
    /// Interface for things that can be styled using the Style struct.
    /// </summary>
    internal interface IStylable {
        /// <summary>
        /// Sets a Style onto the object implementing IStylable.
        /// </summary>
        /// <param name="style">Contains values for font families, size, weight etc.
        /// </param>
        void SetStyle(Pelvedor.Style style);
    }
}
