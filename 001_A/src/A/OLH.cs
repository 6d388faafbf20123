/*
 * Delegate that receives one exception object and returns nothing.
 */
namespace A
{
	internal delegate void OLH(object exceptionObject);
}
