// Namespaces of the Android support libraries that the app imports with a using directive but takes nothing from. Each holds an
// internal marker so that the using directive resolves; the library's types themselves are not called.
namespace Android.Support.V4.Content.Res
{
	internal static class NamespaceMarker
	{
	}
}

namespace Android.Support.V4.Graphics.Drawable
{
	internal static class NamespaceMarker
	{
	}
}

namespace Android.Support.V4.Media
{
	internal static class NamespaceMarker
	{
	}
}

namespace Android.Support.V4.Media.Session
{
	internal static class NamespaceMarker
	{
	}
}

namespace Android.Support.V4.Provider
{
	internal static class NamespaceMarker
	{
	}
}

namespace Android.Support.V4.View.Animation
{
	internal static class NamespaceMarker
	{
	}
}

namespace Android.Support.V7.View
{
	internal static class NamespaceMarker
	{
	}
}

namespace Android.Support.V7.Widget.Helper
{
	internal static class NamespaceMarker
	{
	}
}
