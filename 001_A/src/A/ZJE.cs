/*
 * Delegate that receives an exception object and the XJE request involved.
 */
namespace A
{
    internal delegate void ZJE(object exceptionObject, XJE request);
}
