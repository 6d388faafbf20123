namespace A
{
    /// <summary>
    /// Represents the type of a command in a command list
    /// </summary>
    internal enum KYK
    {
        /// <summary>
        /// The command will be executed by a sequenced scripting service
        /// </summary>
        Q = 0,
        /// <summary>
        /// The command will be executed simultaneously with other parallel commands
        /// </summary>
        R = 1,
    }
}
