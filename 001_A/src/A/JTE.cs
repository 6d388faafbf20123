/*
 * Delegate that turns bytes and a request into an O, returning a second byte array through the out
 * parameter named compressed.
 */
using Java.IO;

namespace A
{
    internal delegate O JTE<H, O>(byte[] input, CJE<H> request, out byte[] compressed);
}
