/*
 * Loads calendar events from the Google Calendar API as JSON. GetItemDownloader builds the request
 * URL from the binding's calendar id and a date window. It then passes the request to a JSON
 * downloader backed by the shared CalendarCache, keyed by the URL's hash.
 */
using Pelvedor;
using System;
using System.IO;
using System.Linq;
using System.Web;

namespace A
{
    /// <summary>
    /// Events von google Calendar holen
    /// </summary>
    [XamlData("Events", 5, "GoogleCalendar")]
	[Preserve(AllMembers = true)]
	sealed class GoogleCalendarDataSource : JsonDataSource<BaseDownloader>
    {
        private const string GoogleApiKey = "YOUR_GOOGLE_API_KEY";
        /// <summary>
        /// Placeholders are {0} the calendar id, {1} the key, and {2} and {3} the encoded time
        /// window. singleEvents=true expands recurring events into separate instances, which
        /// orderBy=startTime requires, and at most 2500 are returned.
        /// </summary>
        private const string QryUrl = "https://www.googleapis.com/calendar/v3/calendars/{0}/events?&maxResults=2500&orderBy=startTime&singleEvents=true&timeMin={2}&timeMax={3}&key={1}";

        public GoogleCalendarDataSource()
        {

        }
        
        /// <summary>
        /// PrefetchTimer mit einer Stunde
        /// </summary>
        internal static CacheSpec<string, string> CalendarCache = new CacheSpec<string, string>(10, "V1", string.Empty, (stream) =>
        {
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }, TimeSpan.FromHours(1.0), 8);

        protected JsonRequest GetRequest(DataItem Binding)
        {
            // The window runs from local midnight six months ago to twelve months ahead, with the
            // UTC offset included. Encoding keeps a + in the offset from being read as a space.
            string url = string.Format(QryUrl, GetBindingString(Binding), GoogleApiKey, System.Web.HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(-6).ToString("yyyy-MM-ddTHH:mm:sszzz")), System.Web.HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(12).ToString("yyyy-MM-ddTHH:mm:sszzz")));

            return new JsonRequest(url, url.GetHashCode().ToString(),""); //wichtig eine individuelle PrefetchId vergeben
        }

        protected override string GetBindingString(DataItem Binding)
        {
            // GoogleCalendarId wins when set; otherwise CalendarId is used, or an empty string
            // when both are missing.
            if (string.IsNullOrEmpty(Binding["GoogleCalendarId"]))
            {
                return Binding["CalendarId"] ?? "";
            }

            return Binding["GoogleCalendarId"];
        }

        protected override BaseDownloader GetItemDownloader(DataItem Binding)
        {
            JsonRequest request = GetRequest(Binding);

            return new JsonDownloader<GoogleCalendarRootObject, string, string>(request, CalendarCache, (i) =>
            {
              return i.Url.GetHashCode().ToString();
            } );
        }

        private string GetApplicationStandardCalendarId()
        {
            // Only direct children of the visual root are searched for the application widget.
            // Without one the result is empty; with one but no GoogleApiCalendarId, a fixed
            // default id is used.
            DataItem application = MitaDexApplication.Visuals.VisualRoot.Children.FirstOrDefault(x => x.Widget == PredefinedWidgets.Application);

            if (application != null)
            {
                var calendarId = application["GoogleApiCalendarId"].ToStringOrEmpty();

                if (string.IsNullOrEmpty(calendarId))
                {
                    return "events_placeholder@group.calendar.google.com";
                }
                else
                {
                    return calendarId;
                }
            }

            return string.Empty;
        }

    }
}
