/*
 * Contract with a single method accepting one item of T.
 */
namespace A
{
	internal interface VPB<T>
	{
		void TJ(T item);
	}
}
