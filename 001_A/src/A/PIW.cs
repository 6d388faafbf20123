/*
 * Parameterless callback type used by the Refreshed event of IDataFetcher.
 */
namespace A
{
    internal delegate void RefreshedHandler();
}
