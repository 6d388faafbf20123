/*
 * Declares an interface with a settable Pelvedor network request property.
 */
namespace A {
	internal interface WLI {
		Pelvedor.NetworkRequest Request {
			get; set;
		}
	}
}
