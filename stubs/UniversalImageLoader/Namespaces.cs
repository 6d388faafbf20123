// Namespaces of Universal Image Loader's binding that the app imports with a using directive but takes nothing from. Each holds an
// internal marker so that the using directive resolves; the library's types themselves are not called.
namespace Com.Nostra13.Universalimageloader.Core
{
	internal static class NamespaceMarker
	{
	}
}

namespace Com.Nostra13.Universalimageloader.Core.Assist
{
	internal static class NamespaceMarker
	{
	}
}

namespace Com.Nostra13.Universalimageloader.Core.Display
{
	internal static class NamespaceMarker
	{
	}
}
