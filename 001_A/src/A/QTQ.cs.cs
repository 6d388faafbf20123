namespace A
{
    /// <summary>
    /// Opens an MSC item within a TZC context.
    /// </summary>
    internal interface IItemOpener
    {
        void Open(TZC context, MSC item);
    }
}
