/*
 * Delegate that takes an exception object and the NGH request.
 */
using Pelvedor;

namespace A
{
	internal delegate void KGH(object exceptionObject, NGH request);
}
