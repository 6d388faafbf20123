/*
 * Turns raw bytes into text for string caches: DefaultProcess reads a downloaded or stored byte
 * array with a StreamReader and hands the same array back unchanged as the bytes to write to disk,
 * while Default reads a stream to its end.
 */
using System.IO;

namespace Pelvedor
{
    class CacheProcessHandler
    {
        internal static string DefaultProcess(byte[] input, ICacheRequest<string> request, out byte[] compressed)
        {
            compressed = input;
            Arg.NotNull(nameof(input), input);
            using (var str = new StreamReader(new MemoryStream(input)))
            {
                return str.ReadToEnd();
            }
        }

        internal static string Default(MemoryStream input)
        {
            Arg.NotNull("input", input);

            using (var str = new StreamReader(input))
            {
                return str.ReadToEnd();
            }
        }
    }
}
