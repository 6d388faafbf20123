using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip;

namespace A
{
    /// <summary>
    /// Three-valued enum with members numbered 0 through 2.
    /// </summary>
    internal enum DPL
    {
        H,
        O,
        I
    }
}
