/*
 * Exposes a read-only output path and a settable URL for a service.
 */
namespace A
{
    interface IServiceWrapper {
        string OutputPath { get; }
        string Url { get; set; }
    }
}
