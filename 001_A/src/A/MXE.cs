/*
 * Exposes one settable NetworkRequest, the same property RLE declares.
 */
using Pelvedor;
namespace A {
	internal interface MXE {
		Pelvedor.NetworkRequest Request { get; set; }
	}
}
