/*
 * Delegate type for handlers that take a JAL value and return nothing.
 */
namespace A {
	internal delegate void RequestEventHandler(JAL e);
}
