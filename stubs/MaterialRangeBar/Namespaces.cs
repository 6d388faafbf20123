// A namespace of the MaterialRangeBar binding that the app imports with a using directive but takes nothing from. It
// holds an internal marker so that the using directive resolves.
namespace MaterialRangeBarLib
{
	internal static class NamespaceMarker
	{
	}
}
