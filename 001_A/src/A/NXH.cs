/*
 * Delegate that takes raw bytes and an OGH<H> request and returns T.
 */
namespace A
{
	internal delegate T NXH<H, T>(byte[] input, OGH<H> request);
}
