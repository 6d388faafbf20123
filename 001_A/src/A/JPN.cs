namespace A
{
    internal interface IReleasable
    {
        /// <summary>
        /// Frees what the object holds; the object should not be used after this.
        /// </summary>
        void Release();
    }

    internal enum RepeatInterval
    {
        None,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year,
        /// <summary>
        /// Custom marks a repeat that none of the fixed intervals above describes.
        /// </summary>
        Custom
    }
}
