/*
 * Collects stream addresses from a remote playlist-style text file and supplies a URL handler for
 * ICY connections. Parse reads the file line by line and keeps each line from its first occurrence
 * of http onward, so a line such as File1= followed by an address yields just the address.
 * IcyURLStreamHandler hands every connection to IcyURLConnection and defaults to port 80.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;


namespace Pelvedor.Controls.AudioPlayback
{
    class AudioLibraryParser
    {


        /// <summary>
        /// Any download or read failure is logged at debug level and the lines gathered so far are
        /// returned, so an unreachable URL yields an empty list rather than an exception.
        /// </summary>
        public static List<string> Parse(string url)
        {
            var files = new List<string>();
            
            try
            {
				using (var stream = new WebClient().OpenRead(url))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        string line;
						while ((line = reader.ReadLine()) != null)
                        {
							line = line.Trim();
							// The match ignores case, and lines that contain no http are dropped.
							if (line.IndexOf("http", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
								line = line.Substring(line.IndexOf("http", StringComparison.OrdinalIgnoreCase));
								if (!string.IsNullOrEmpty(line))
									files.Add(line);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
				Log.Debug(ex.ToString());
            }

            return files;

        }
    }

    public class IcyURLStreamHandler : Java.Net.URLStreamHandler
    {
        protected override int DefaultPort
        {
            get { return 80; }
        }

        protected override Java.Net.URLConnection OpenConnection(Java.Net.URL u)
        {
            return new IcyURLConnection(u);
        }
    }
}
