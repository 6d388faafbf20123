/*
 * Generic holder of a settable ICacheRequest typed by the same TRequest parameter.
 */
namespace A {
	internal interface EXR<TRequest> {
	global::Pelvedor.ICacheRequest<TRequest> SBR {
	get; set;
	}
	}
}
