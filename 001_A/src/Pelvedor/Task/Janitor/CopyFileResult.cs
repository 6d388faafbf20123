namespace Pelvedor.Tasks.Janitor
{
    /// <summary>
    /// Helper result operation class, only intended for internal purposes.
    /// </summary>
    internal struct CopyFileResult
    {
        /// <summary>
        /// Gets or sets a value indicating whether the operation was successful.
        /// </summary>
        /// <value>The success.</value>
        internal bool Success { get; set; }
        /// <summary>
        /// Gets or sets the failure reason.
        /// </summary>
        /// <value>The failure reason.</value>
        internal string FailureReason { get; set; }
    }
}
