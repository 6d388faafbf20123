// Namespaces of Microsoft.Xamarin.Utilities that the app imports with a using directive but takes nothing from. Each holds an
// internal marker so that the using directive resolves; the library's types themselves are not called.
namespace Microsoft.Xamarin.Utilities.Http
{
	internal static class NamespaceMarker
	{
	}
}
