namespace A
{
    /// <summary>
    /// Takes a BHL together with a ZXL.
    /// </summary>
    internal interface ENE
    {
        void VCL (BHL H, ZXL O);
    }
}
