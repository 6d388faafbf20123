/*
 * Delegate shapes for converting bytes, objects and file paths into results tied to an
 * ICacheRequest. JLH also outputs a compressed array, and JTH turns H into bytes.
 */
using System;

namespace A
{
	internal delegate Y JLH<H, Y>(byte[] input, Pelvedor.ICacheRequest<H> request, out byte[] compressed);
	internal delegate H MLH<H>(object input);
	internal delegate Y ZLH<H, Y>(byte[] input, Pelvedor.ICacheRequest<H> request);
	internal delegate byte[] JTH<H>(H input);
	internal delegate Y STH<H, Y>(string filepath, Pelvedor.ICacheRequest<H> request);

	internal delegate void MTH<H>(Action<H, Exception> onCompleted);
	internal delegate void PTH<H>(H result, byte[] output, Exception ex);
	/// <summary>
	/// RTH hands work a PTH handler, which receives the result, the output bytes and any exception.
	/// </summary>
	internal delegate void RTH<H>(PTH<H> completedHandler);
}
