/*
 * Generic interface whose single method, IQT, takes one H.
 */
namespace A
{
	internal interface IGH<H>
	{
		void IQT(H H);
	}
}
