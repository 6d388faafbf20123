/*
 * Reports a session error with its manager, exception object and request.
 */
using Pelvedor;

namespace A
{
	internal delegate void SessionErrorHandler (IRequestManager sender, object exceptionObject, ZOH request);
}
