/*
 * Single-tap callback type that receives one TQX argument.
 */
namespace Pelvedor.Core
{
	internal delegate void SingleTapEventHandler(TQX e);
}
