/*
 * Declares a parameterless internal delegate that returns void.
 */
namespace A {
	internal delegate void VUI();
}
