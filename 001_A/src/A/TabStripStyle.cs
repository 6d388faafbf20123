namespace A {
    /// <summary>
    /// Enum that defines the tabstop style of viewpager
    /// </summary>
    internal enum TabStripStyle {
        /// <summary>
        /// Default - infinite scrolling with limited toolbar items
        /// </summary>
        Default = 1,
        /// <summary>
        /// Fixed, tab adjust to be equal width
        /// No need for scrolling effects 
        /// </summary>
        Fixed = 2,
        /// <summary>
        /// Scrollable, bounded control i.e., left and right end cutoff and can be scrolled through
        /// If there is more than 4 members in tabs,this is the ideal choice
        /// </summary>
        Scrollable = 3,
    }
}
