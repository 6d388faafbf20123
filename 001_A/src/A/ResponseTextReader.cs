/*
 * Turns response bytes or a memory stream into text, using StreamReader's default UTF-8 decoding
 * with byte-order-mark detection.
 */
using System.IO;

namespace A
{
    internal sealed class ResponseTextReader
    {
        public ResponseTextReader()
        {
        }

        internal static string Read(byte[] data, global::Pelvedor.ICacheRequest<string> request, out byte[] rawData)
        {
            // rawData hands back the same array it was given, and the request argument is never
            // read.
            rawData = data;
            Pelvedor.Guard.NotNull(BWU.J(121150), data);
            using (StreamReader reader = new StreamReader(new MemoryStream(data)))
            {
                return reader.ReadToEnd();
            }
        }

        internal static string Read(MemoryStream stream)
        {
            Pelvedor.Guard.NotNull(BWU.J(121150), stream);
            // Disposing the reader also closes the caller's stream, so the stream cannot be reused
            // after this call.
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
