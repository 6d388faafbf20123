namespace A {
    /// <summary>
    /// Enum for indicating the direction of a scale
    /// </summary>
    internal enum ScaleDirection {
        // Default / Up
        Up = 1,
        // Down
        Down = -1,
    }
}
