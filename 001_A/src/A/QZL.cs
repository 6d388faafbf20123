using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace A
{
    /// <summary>
    /// Eight-valued enum numbered 0 through 7.
    /// </summary>
    internal enum QZL
    {
        H,
        O,
        I,
        D,
        V,
        C,
        W,
        N
    }
}
