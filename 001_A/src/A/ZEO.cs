/*
 * Contract with a read-only OutputPath and a read-write Url string.
 */
namespace A
{
    internal interface ZEO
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
