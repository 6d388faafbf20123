/*
 * Delegate taking a fallback Z and a TLC<C> request and returning a Z.
 */
namespace A{
	internal delegate Z MLC<C, Z>(Z fallback, TLC<C> request);
}
