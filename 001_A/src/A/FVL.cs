/*
 * A sealed FEL subclass that adds only a public parameterless constructor.
 */
namespace A
{
	internal sealed class FVL : FEL
	{
		public FVL()
		{
		}
	}
}
