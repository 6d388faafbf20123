/*
 * A single parameterless void method, named H.
 */
namespace A
{
	internal interface NVH
	{
		void H();
	}
}
