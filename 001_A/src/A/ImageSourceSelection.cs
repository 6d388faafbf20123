namespace A {
    /// <summary>
    /// How an image source is picked for a clip.
    /// </summary>
    internal enum ImageSourceSelection {
        /// <summary>
        /// Select any ImageSource item that can be a source for the clip. 
        /// </summary>
        Any = 0,
        /// <summary>
        /// Select the first ImageSource that is available as a source for the clip.
        /// </summary>
        First = 1
    }
}
