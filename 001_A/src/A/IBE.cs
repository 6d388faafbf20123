namespace A
{
    /// <summary>
    /// Generic container; O can be read and written, T and H are counts.
    /// </summary>
    internal interface IBE<I>
    {
        I D(I i);
        I Z(I i);
        I O { get; set; }
        int T { get; }
        int H { get; }
        void N();
    }
}
