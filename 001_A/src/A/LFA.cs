/*
 * Builds a calendar events request for a node and wraps it in a UUN backed by the shared irp
 * cache. YI picks the calendar id from node attributes, GetApiKey reads a key from a settings node
 * under the visual root, and CreateRequest fills a URL format with both plus a date window.
 * ReadStream turns the cached stream into text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Pelvedor;

namespace A
{
    [XEF("Events", 5, "GoogleCalendar")]
    [QGF(AllMembers = true)]
    internal sealed class LFA : ONF<BTN>
    {
        private const String ApiKey = "YOUR_GOOGLE_API_KEY";

        private const String EventsUrlFormat = "https://www.googleapis.com/calendar/v3/calendars/{0}/events?&maxResults=2500&orderBy=startTime&singleEvents=true&timeMin={2}&timeMax={3}&key={1}";

        /// <summary>
        /// Static, so every LFA instance shares one irp; it is given ReadStream to turn a
        /// MemoryStream into text and a one-hour TimeSpan.
        /// </summary>
        internal static PEF<String, String> irp = new PEF<String, String>(10, XVA.G(558982), string.Empty, ReadStream, TimeSpan.FromHours(1.0), 8, null)
            ;
        
        protected YCF CreateRequest(RBF node)
        {
            // The format takes four slots: 0 the escaped calendar id, 1 the API key, 2 and 3 the
            // encoded start and end of the window.
            string format = XVA.G(558516);
            String url;
            Object[] args = new Object[4];
            args[0] = Uri.EscapeDataString(YI(node));
            args[1] = GetApiKey();
            // startArgs and endArgs alias args, so writes through them land in the array passed to
            // string.Format.
            Object[] startArgs = args;
            int startIndex = 2;
            // The window runs from local midnight six months back to twelve months ahead, 18
            // months in all, both bounds formatted with one pattern and URL-encoded.
            DateTime start = DateTime.Now.Date.AddMonths(-6);
            startArgs[startIndex] = HttpUtility.UrlEncode(start.ToString(XVA.G(558806)));
            Object[] endArgs = args;
            int endIndex = 3;
            {
                DateTime end = DateTime.Now.Date.AddMonths(12);
                endArgs[endIndex] = HttpUtility.UrlEncode(end.ToString(XVA.G(558806)));
                url = string.Format(format, args);
                // The second argument is the URL's hash code as decimal text, the same value
                // GetCacheKey derives from request.Url.
                return new YCF(url, (url).GetHashCode().ToString(), String.Empty, null, null);
            }
        }
        
        /// <summary>
        /// Prefers attribute XVA.G(558855); if null or empty, falls back to XVA.G(187116),
        /// returning an empty string only when that is null.
        /// </summary>
        protected override String YI(RBF node)
        {
            String calendarId;
            if (String.IsNullOrEmpty(node[XVA.G(558855)]))
            {
                calendarId = node[XVA.G(187116)];
                if (calendarId == null)
                {
                    return String.Empty;
                }
            }
            else
            {
                calendarId = node[XVA.G(558855)];
            }
            return calendarId;
        }
        
        protected override BTN BI(RBF node)
        {
            YCF request = CreateRequest(node);
            // Each call builds a fresh request, but every UUN shares irp and keys entries through
            // GetCacheKey.
            return new UUN<Pelvedor.GoogleCalendarRootObject, String, String>(request, irp, LFA.GetCacheKey);
        }
        
        private String GetApiKey()
        {
            // Only direct children of the visual root are searched; the first whose Widget is
            // FMN.gnz wins.
            List<RBF> children = YTN.MitaDex.G.VisualRoot.Children;
            RBF settings = (children.FirstOrDefault(IsSettingsNode));
            // With no settings node the fallback key is used.
            if (settings == null)
            {
                return XVA.G(558903);
            }
            // The raw attribute goes through GAN.jvr; a null or empty result also falls back to
            // the default key.
            String key = GAN.jvr(settings[XVA.G(558878)]);
            if (String.IsNullOrEmpty(key))
            {
                return XVA.G(558903);
            }
            return key;
        }
        
        private static String GetCacheKey(YCF request)
        {
            return (request.Url).GetHashCode().ToString();
        }
        
        private static Boolean IsSettingsNode(RBF node)
        {
            return node.Widget == FMN.gnz;
        }
        
        private static String ReadStream(MemoryStream stream)
        {
            // Reads from the stream's current position to its end; disposing the reader also
            // disposes the stream.
            StreamReader reader = new StreamReader(stream);
            try
            {
                return reader.ReadToEnd();
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }
    }
}
