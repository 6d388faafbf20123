/*
 * Region event argument whose base receives zeros and an empty string.
 */
namespace A
{
    internal sealed class NXN : Pelvedor.Services.RegionEventArgs
    {
        public NXN()
            : base(0, 0, 0, string.Empty)
        {
        }
    }
}
