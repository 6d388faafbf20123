/*
 * Declares a callback that receives one exception, typed as plain object rather than Exception.
 */
namespace A
{
    internal delegate void AEO(object exceptionObject);
}
