namespace A {
    /// <summary>
    ///	Defines what to do when a transfer completes, is paused or fails
    /// </summary>
    internal enum TransferAction {
        /// <summary>
        /// Action is needed to continue or fail the transfer
        /// </summary>
        Pending = 0,
        /// <summary>
        /// Continue the transfer with the next item
        /// </summary>
        Continue = 1,

        /// <summary>
        /// Retire the current item, continue with the next item
        /// </summary>
        Retire = 2,

        /// <summary>
        /// Stop the transfer
        /// </summary>
        Stop = 3
    }
}
