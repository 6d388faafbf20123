namespace A
{
    /// <summary>
    /// Takes a content object together with an item.
    /// </summary>
    internal interface NMO
    {
        void KL(DSO content, UYJ item);
    }
}
