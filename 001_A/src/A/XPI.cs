/*
 * Internal interface with a read-only OutputPath and a settable Url.
 */
namespace A
{
    internal interface XPI
    {
        string OutputPath { get; }
        string Url { get; set; }
    }
}
