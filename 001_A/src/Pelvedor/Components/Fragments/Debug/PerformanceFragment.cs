/*
 * Declares a class with only an empty parameterless constructor.
 */
namespace Pelvedor.Components.Fragments.Debug
{
	internal class PerformanceFragment
	{
		public PerformanceFragment()
		{

		}
	}
}
