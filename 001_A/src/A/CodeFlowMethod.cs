namespace A {
    /// <summary>
    /// Defines an enum specifying the HTTP methods supported by the Code Flow engine
    /// </summary>
    internal enum CodeFlowMethod {
        /// <summary>
        /// Specifies that this method call should not execute a webmethod call, but should not yield an error
        /// </summary>
        None = 0,
        /// <summary>
        /// HTTP GET method
        /// </summary>
        Get = 1,
        /// <summary>
        /// HTTP POST method
        /// </summary>
        Post = 2,
        /// <summary>
        /// HTTP PUT method
        /// </summary>
        Put = 3,
        /// <summary>
        /// HTTP DELETE method
        /// </summary>
        Delete = 4,
    }
}
