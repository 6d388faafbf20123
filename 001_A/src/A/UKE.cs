/*
 * Delegate that produces a W from input bytes and a request; every implementation must assign
 * compressed before returning.
 */
namespace A {
	internal delegate W UKE<I, W>(byte[] input, JSE<I> request, out byte[] compressed);
}
