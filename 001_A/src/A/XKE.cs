/*
 * Delegate that produces a W from a file path and a request.
 */
namespace A {
	internal delegate W XKE<I, W>(string filepath, JSE<I> request);
}
