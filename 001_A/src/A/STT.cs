/*
 * One method, GH, which takes and returns an object.
 */
using Pelvedor.IoC;

namespace A
{
	internal interface STT
	{
		object GH(object H);
	}
}
