/*
 * Three-member enum used by HZW's VW property and its LW call.
 */
namespace A {
	internal enum TZW {
		I, W, V
	}
}
