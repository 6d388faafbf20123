namespace A
{
    /// <summary>
    /// Event arguments for the beacon click event.
    /// </summary>
    class BeaconClickEventArgs :
        System.EventArgs
    {
        /// <summary>
        /// Gets or sets the latitude when beacon clicked.
        /// </summary>
        /// <value>The latitude.</value>
        internal double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude when beacon clicked.
        /// </summary>
        /// <value>The longitude.</value>
        internal double Longitude { get; set; }

        /// <summary>
        /// Gets or sets the radius when beacon clicked.
        /// </summary>
        /// <value>The radius.</value>
        internal double Radius { get; set; }

        /// <summary>
        /// Gets or sets the name when beacon clicked.
        /// </summary>
        /// <value>The name.</value>
        internal string Name { get; set; }

        /// <summary>
        /// Private because it has no access modifier, so code outside this class must use the
        /// four-argument constructor; the public constructor chains here and then sets every
        /// property.
        /// </summary>
        BeaconClickEventArgs() { }

        /// <summary>
        /// Create event arguments.
        /// </summary>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        /// <param name="radius">Radius.</param>
        /// <param name="name">Name.</param>
        public BeaconClickEventArgs(double latitude, double longitude, double radius, string name) : this() 
        {
            // Values are stored exactly as passed, with no range checks, so radius may be zero or
            // negative and name may be null; the internal setters still let this assembly change
            // them afterwards.
            Latitude = latitude;
            Longitude = longitude;
            Radius = radius;
            Name = name;
        }
    }
}
