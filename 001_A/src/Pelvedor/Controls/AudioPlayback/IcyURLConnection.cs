using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Pelvedor.Controls.AudioPlayback
{
    /// <summary>
    /// A connection to a shoutcast (ICY) stream. Such servers answer "ICY 200 OK" instead of an HTTP status line,
    /// which an HTTP client refuses; this connection sends the GET over a plain socket, accepts either status line,
    /// reads the headers (kept in Headers) and gives the audio that follows as InputStream.
    /// </summary>
    public class IcyURLConnection : Java.Net.URLConnection
    {
        const int DefaultPort = 80;

        Stream inputStream;

        public IcyURLConnection(Java.Net.URL url) : base(url)
        {
        }

        /// <summary>
        /// The response headers by name (ignoring case), e.g. icy-name or content-type.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> Headers { get; } = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public override Stream InputStream
        {
            get
            {
                if (inputStream == null)
                    inputStream = Connect();
                return inputStream;
            }
        }

        Stream Connect()
        {
            var port = URL.Port == -1 ? DefaultPort : URL.Port;
            var path = string.IsNullOrEmpty(URL.File) ? "/" : URL.File;
            var client = new TcpClient(URL.Host, port);
            var stream = client.GetStream();
            var request = new StringBuilder()
                .Append("GET ").Append(path).Append(" HTTP/1.0\r\n")
                .Append("Host: ").Append(URL.Host).Append("\r\n")
                .Append("User-Agent: PelveDor\r\n")
                .Append("Accept: */*\r\n")
                .Append("Connection: close\r\n\r\n")
                .ToString();
            var bytes = Encoding.ASCII.GetBytes(request);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();

            var status = ReadLine(stream);
            var parts = status == null ? new string[0] : status.Split(new[] { ' ' }, 3);
            if (parts.Length < 2 || !(parts[0] == "ICY" || parts[0].StartsWith("HTTP/", StringComparison.Ordinal)) || parts[1] != "200")
            {
                client.Close();
                throw new IOException("Unexpected response from " + URL + ": " + status);
            }

            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                var colon = line.IndexOf(':');
                if (colon > 0)
                    Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            return stream;
        }

        // One header line, read byte by byte so that no audio after the headers is consumed; null at the end of the stream.
        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != -1)
            {
                if (b == '\n')
                    return line.ToString().TrimEnd('\r');
                line.Append((char)b);
            }
            return line.Length == 0 ? null : line.ToString();
        }
    }
}
