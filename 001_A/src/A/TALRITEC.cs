/*
 * Takes bytes and a TLC<C> request, returns a Z, and outputs a second byte array.
 */
using System;

namespace A{
	internal delegate Z TALRITEC<C, Z>(byte[] input, TLC<C> request, out Byte[] compressed);
}
