/*
 * Callback shape taking one SSU argument and returning nothing.
 */
namespace A
{
	internal delegate void ASU(SSU sender);
}
