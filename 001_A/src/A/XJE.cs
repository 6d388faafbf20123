/*
 * Exposes a read-only output path and a settable URL.
 */
namespace A
{
    internal interface XJE
    {
        string OutputPath
        {
            get;
        }
        string Url
        {
            get;
            set;
        }
    }
}
