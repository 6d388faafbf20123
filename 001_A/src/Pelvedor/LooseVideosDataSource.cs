/*
 * Data source registered under four widget names; each item yields a string formatted from its Id
 * and an INU video source built from the item itself.
 */
using A;

namespace Pelvedor
{
    [NQH("VideoNew", 3, "Losse videos")]
    [NQH("VideoLosseVideosDataSource", 0)]
    [NQH("VideoVimeoChannelDataSource", 0)]
    [NQH("VideoUStreamDataSource", 0)]
    internal sealed class LooseVideosDataSource : FUH<SVU>
    {
        protected override string DFU(DMU item)
        {
            return string.Format(KFP.U(578177), item.Id);
        }

        protected override SVU TFU(DMU item)
        {
            return new INU(item, null, true);
        }
    }
}
