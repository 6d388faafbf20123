namespace AndroidPacks.Security {
    /// <summary>
    /// Not inherited, so each subclass needs its own mark. One type may carry several marks.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Interface, Inherited = false, AllowMultiple = true)]
    internal sealed class InterfaceIdAttribute : System.Attribute {
        /// <summary>
        /// Construct with no specified GUID.
        /// </summary>
        public InterfaceIdAttribute() : this(string.Empty) {
        }
        /// <summary>
        /// Construct with the specified GUID for what this item implements.
        /// </summary>
        /// <param name="iid">The specified GUID string using syntax "00000000-0000-0000-0000-000000000000".</param>
        public InterfaceIdAttribute(string iid) : this(iid, null) {
        }

        /// <summary>
        /// Construct with the specified GUID for what this item implements.
        /// </summary>
        /// <param name="iid">The specified GUID string using syntax "00000000-0000-0000-0000-000000000000"</param>
        /// <param name="name">The name of the item.</param>
        public InterfaceIdAttribute(string iid, string name) {
            // Attribute constructors run only when the mark is read through reflection, so a bad
            // value throws at that point rather than at build time. The parameterless constructor
            // always throws there.
            if (string.IsNullOrEmpty(iid)) {
                throw new System.ArgumentNullException("iid", "Argument cannot be a null or empty string.");
            }
            System.Guid iidValue;
            // Guid.TryParse also accepts braced or unhyphenated forms, not only the format named
            // in the message.
            if (!System.Guid.TryParse(iid, out iidValue)) {
                throw new System.ArgumentException("Invalid ID supplied.  Please use the format '00000000-0000-0000-0000-000000000000'.");
            }
            ID = iidValue;
            Name = name;
        }
        /// <summary>
        /// Gets the ID of the current InterfaceIdAttribute.
        /// </summary>
        /// <value>
        /// The ID of the current InterfaceIdAttribute.
        /// </value>
        public System.Guid ID { get; private set; }

        /// <summary>
        /// Gets the name of the current InterfaceIdAttribute.
        /// </summary>
        /// <value>
        /// The name of the current InterfaceIdAttribute.
        /// </value>
        public string Name { get; private set; }
    }
}
