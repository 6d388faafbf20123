namespace A {
    /// <summary>
    /// This struct holds the 'fields' and 'links' of an App Code
    /// </summary>
    internal struct AppCode {
        /// <summary>
        /// App Code label
        /// </summary>
        public string Label;
        /// <summary>
        /// App Code links
        /// </summary>
        public System.Collections.Generic.List<PQN> Links;
    }
}
