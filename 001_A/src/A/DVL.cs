using Java.IO;
using Java.Security;
using Org.Json;

namespace A
{
    /// <summary>
    /// Five-valued enum numbered 1 to 5; default(DVL) is 0, which has no name.
    /// </summary>
    internal enum DVL
    {
        H = 1,
        O = 2,
        I = 3,
        D = 4,
        V = 5
    }
}
