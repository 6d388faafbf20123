/*
 * Handler that receives one untyped object argument and returns nothing.
 */
namespace A
{
	internal delegate void IAI(object ex);
}
