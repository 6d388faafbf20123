/*
 * Delegate that takes a fallback T and an OGH<H> request and returns T.
 */
using Android.Net;

namespace A
{
	internal delegate T MXH<H, T>(T fallback, OGH<H> request);
}
