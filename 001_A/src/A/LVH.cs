/*
 * One parameterless method, ApplyTheme, that returns nothing.
 */
namespace A
{
	internal interface LVH
	{
		void ApplyTheme();
	}
}
