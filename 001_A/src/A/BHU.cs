/*
 * Handler signature that receives a single IHU value and returns void.
 */
namespace A
{
	internal delegate void BHU(IHU e);
}
