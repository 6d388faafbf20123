/*
 * Builds a calendar events query for one configured calendar, covering six months back to twelve
 * months ahead of today. It hands the query to the shared cache CO, whose download returns the
 * response body as text. PGD picks the calendar setting, GetApiKey reads the key from a widget,
 * and BuildRequest puts both into the URL.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;

namespace A
{
    [PG(AllMembers = true)]
    [YD("Events", 5, "GoogleCalendar")]
    internal sealed class QJZ : SCZ<VOZ>
    {
        private const string VVZ = "YOUR_GOOGLE_API_KEY";

        private const string AVZ = @"https://www.googleapis.com/calendar/v3/calendars/{0}/events?&maxResults=2500&orderBy=startTime&singleEvents=true&timeMin={2}&timeMax={3}&key={1}";

        public QJZ()
        {
        }

        /// <summary>
        /// Shared by every instance. Entries are keyed by the hash of the request URL, which
        /// matches the key BuildRequest passes, and it is given a one-hour TimeSpan.
        /// </summary>
        internal static DCZ<string, string> CO = new DCZ<string, string>(
            10,
            EUG.Z(177342),
            string.Empty,
            request => request.Url.GetHashCode().ToString(),
            new TimeSpan(1, 0, 0),
            8,
            null);

        protected SAZ BuildRequest(ECZ settings)
        {
            // The arguments fill placeholders 0 to 3 in order. Both window bounds start from local
            // midnight, and AddMonths clamps the day, so a run on the 31st lands on the last day
            // of a shorter month.
            string url = string.Format(
                EUG.Z(176876),
                PGD(settings),
                GetApiKey(),
                HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(-6).ToString(EUG.Z(177166))),
                HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(12).ToString(EUG.Z(177166))));

            return new SAZ(url, url.GetHashCode().ToString(), string.Empty, null, null);
        }

        protected override string PGD(ECZ settings)
        {
            // Falls back to the second setting only when the first is null or empty, and to an
            // empty string when the second is null as well.
            if (string.IsNullOrEmpty(settings[EUG.Z(177215)]))
            {
                return settings[EUG.Z(64805)] ?? "";
            }

            return settings[EUG.Z(177215)];
        }

        protected override VOZ MGD(ECZ settings)
        {
            SAZ request = BuildRequest(settings);

            return new IOZ<Pelvedor.GoogleCalendarRootObject, string, string>(request, CO, (MemoryStream stream) => {
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            });
        }

        private string GetApiKey()
        {
            ECZ apiKeyContainer = NMZ.MitaDex.RZ.VisualRoot.Children.FirstOrDefault<ECZ>((widget) => widget.Widget == AHZ.G);
            if (apiKeyContainer == null)
            {
                return string.Empty;
            }
            else
            {
                string apiKey = MD.aeo(apiKeyContainer[EUG.Z(177238)]);
                // An empty decoded key is replaced by a built-in default instead of being
                // returned.
                return String.IsNullOrEmpty(apiKey) ? EUG.Z(177263) : apiKey;
            }
        }
    }
}
