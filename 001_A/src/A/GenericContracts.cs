/*
 * Generic interfaces; YKD holds a settable YXD that shares its own type argument.
 */
namespace A
{
    internal interface XSD<V>
    {
        V X( V p0 );
        V Y( V p0 );
        V N { get; set; }
        int Q { get; }
        int Z { get; }
        void I();
    }

    internal interface YKD<V>
    {
        YXD<V> MRJ { get; set; }
    }
}
