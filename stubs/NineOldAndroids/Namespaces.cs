// Namespaces of NineOldAndroids (other versions of its binding) that the app imports with a using directive but takes nothing from. Each holds an
// internal marker so that the using directive resolves; the library's types themselves are not called.
namespace NineOldAndroids.Animation
{
	internal static class NamespaceMarker
	{
	}
}

namespace NineOldAndroids.Animations
{
	internal static class NamespaceMarker
	{
	}
}

namespace NineOldAndroids.Animator
{
	internal static class NamespaceMarker
	{
	}
}

namespace NineOldAndroids.View
{
	internal static class NamespaceMarker
	{
	}
}

namespace NineOldAndroids.View.Animation
{
	internal static class NamespaceMarker
	{
	}
}

namespace NineOldAndroids.Views
{
	internal static class NamespaceMarker
	{
	}
}

namespace Com.NineOldAndroids.View
{
	internal static class NamespaceMarker
	{
	}
}
