namespace A
{
    /// <summary>
    /// Opens an MSC item within a Pelvedor.ApplicationItem context.
    /// </summary>
    internal interface IItemOpener
    {
        void Open(Pelvedor.ApplicationItem context, MSC item);
    }
}
