/*
 * Defines a generic delegate that takes a fallback result of type W and a JSE request.
 */
namespace A {
	internal delegate W CKE<I, W>(W fallback, JSE<I> request);
}
