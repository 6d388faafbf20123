/*
 * Declares a parameterless callback type for signalling that data has loaded.
 */
namespace A
{
    internal delegate void DataLoadedHandler();
}
