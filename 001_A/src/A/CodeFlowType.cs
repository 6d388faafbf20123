namespace A
{
    /// <summary>
    /// The types supported by Code Flow
    /// </summary>
    internal enum CodeFlowType
    {
        /// <summary>
        /// Values are fixed ids and leave gaps, so keep them as they are.
        /// </summary>
        Object = 1,
        Boolean = 3,
        Integer = 5,
        Long = 6,
        Float = 13,
        Decimal = 15,
        DateTime = 16,
        TimeSpan = 17,
        String = 18
    }
}
