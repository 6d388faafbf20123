namespace A {
	/// <summary>
    /// Enum for directions on the y-axis
    /// </summary>
    internal enum VerticalDirection {
	    // Default / Up
        Up = 1,
        // Down
        Down = -1,
    }
}
