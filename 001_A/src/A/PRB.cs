/*
 * Callback delegate receiving a result, output bytes and any exception.
 */
using System;

namespace A
{
	internal delegate void PRB<TResult>(TResult result, byte[] output, Exception ex);
}
