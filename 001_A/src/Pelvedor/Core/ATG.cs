/*
 * Declares a callback type that receives an error as a plain object.
 */
namespace Pelvedor.Core
{
	internal delegate void ExceptionHandler(object exception);
}
