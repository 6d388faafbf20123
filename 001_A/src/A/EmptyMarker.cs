/*
 * Declares a parameterless class with no fields or behavior.
 */
namespace A
{
	internal sealed class EmptyMarker
	{
		public EmptyMarker()
		{
		}
	}
}
