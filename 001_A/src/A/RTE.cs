namespace A
{
    /// <summary>
    /// Delegate that turns bytes and a request into an O.
    /// </summary>
    internal delegate O RTE<H, O>(byte[] input, CJE<H> request);
}
