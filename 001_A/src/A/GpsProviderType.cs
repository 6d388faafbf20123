namespace A {
    /// <summary>
    /// Types of GPS provider connections, such as satellite or network connections.
    /// </summary>
    internal enum GpsProviderType {
        /// <summary>
        /// Values start at 1, so 0 is not a valid provider type.
        /// </summary>
        Satellite = 1,
        Network = 2,
        Passive = 3,
        Fused = 4,
        Other = 5
    }
}
