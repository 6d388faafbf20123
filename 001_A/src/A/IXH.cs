/*
 * Delegate that takes a file path and an OGH<H> request and returns T.
 */
namespace A
{
	internal delegate T IXH<H, T>(string filepath, OGH<H> request);
}
