/*
 * Fetches events from a Google Calendar through its public REST API and describes the JSON it
 * returns. MakeKey picks the calendar id, GetAPIKey finds the key set on the application item, and
 * CreateRequest joins them with a date window into one URL whose hash serves as the request id.
 * MakeDataSource wraps that request and a cache shared by all instances, decoding into
 * GoogleCalendarRootObject, whose nested classes mirror the event, person and time objects of the
 * response.
 */
using System;
using System.Linq;
using System.IO;
using Pelvedor.DataModels;
using Android.OS;
using Android.Text;
using Android;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using System.Web;
using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// Preserve keeps all members from being stripped by the Xamarin linker, which reflection-based
    /// JSON binding depends on.
    /// </summary>
    [DataConnector("Events", 5, "GoogleCalendar")]
    [Preserve(AllMembers = true)]
    class GCDataConnector2 : DataConnector<IDataSource>
    {
        const string DEFAULT_API_KEY        = "YOUR_GOOGLE_API_KEY";
        /// <summary>
        /// Static and shared by all instances; its reader turns each response stream into one
        /// string holding the whole body.
        /// </summary>
        internal static UrlCache<string, string> cache = new UrlCache<string, string>(
                                                                    10,
                                                                    "GoogleCalendar",
                                                                    string.Empty,
                                                                    s =>
                                                                    {
                                                                        using (StreamReader reader = new StreamReader(s))
                                                                        {
                                                                            return reader.ReadToEnd();
                                                                        }
                                                                    });
        /// <summary>
        /// singleEvents=true expands recurring events into single instances, which
        /// orderBy=startTime requires, and maxResults asks for up to 2500 events per page. The
        /// placeholders are not in order: {1} is the key, and {2} and {3} bound the window.
        /// </summary>
        private const string CALENDAR_FEED_URL  = "https://www.googleapis.com/calendar/v3/calendars/{0}/events?&maxResults=2500&orderBy=startTime&singleEvents=true&timeMin={2}&timeMax={3}&key={1}";
        protected NetworkRequest CreateRequest(ApplicationItem properties)
        {
            // The window runs from local midnight today, back six months and forward twelve
            // months; the zzz offset, such as +02:00, is URL-encoded because a raw + would read as
            // a space in a query string.
            string url = string.Format(CALENDAR_FEED_URL,
                                            Uri.EscapeDataString(MakeKey(properties)),
                                            GetAPIKey(),
                                            HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(-6).ToString("yyyy-MM-dd'T'HH:mm:sszzz")),
                                            HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(12).ToString("yyyy-MM-dd'T'HH:mm:sszzz")));
            return new NetworkRequest(url, url.GetHashCode().ToString());
        }

        protected override string MakeKey(ApplicationItem properties)
        {
            // The gcalenderid setting wins; without it the search phrase is used, and with neither
            // the calendar id is empty.
            if (string.IsNullOrEmpty(properties["gcalenderid"]))
            {
                return properties["SearchPhrase"] ?? "";
            }
            return properties["gcalenderid"];
        }


        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            return new BaseDataSource<GoogleCalendarRootObject, string, string>(
                                                            CreateRequest(properties),
                                                            cache,
                                                            request =>
                                                            {
                                                                return request.Url.GetHashCode().ToString();
                                                            });
        }

        string GetAPIKey()
        {
            // The key comes from the first child of the visual root whose widget is Application;
            // if there is no such item or GoogleApiKey is empty, the constant default is used.
            var item  = AppData.MitaDex.DreamApp.VisualRoot.Children.FirstOrDefault(itm => itm.Widget == Widget.Application);
            if (item == null) return DEFAULT_API_KEY;
            var key   = MitaDex.Global.DBString(item["GoogleApiKey"]);
            if (string.IsNullOrEmpty(key)) return DEFAULT_API_KEY;
            return key;
        }
    }

    /// <summary>
    /// Person object for an event's creator or organizer; self tells whether it is the calendar
    /// being read.
    /// </summary>
    [Serializable]
    [Preserve(AllMembers = true)]
    public class GCUser
    {
        [DataMember] public string id { get; set; }
        [DataMember] public string email { get; set; }
        [DataMember] public string displayName { get; set; }
        [DataMember] public bool self { get; set; }
    }

    /// <summary>
    /// Start time: all-day events fill date as yyyy-MM-dd, timed events fill dateTime, and both are
    /// kept as raw strings.
    /// </summary>
    [DataContract(Name = "start")] [Serializable]
    [Preserve(AllMembers = true)]
    public class GCDateStart
    {
        [DataMember] public string date { get; set; }
        [DataMember] public string dateTime { get; set; }
        [DataMember] public string timeZone { get; set; }
    }

    [DataContract(Name = "end")] [Serializable]
    [Preserve(AllMembers = true)]
    public class GCDateEnd
    {
        [DataMember] public string date { get; set; }
        [DataMember] public string dateTime { get; set; }
        [DataMember] public string timeZone { get; set; }
    }

    /// <summary>
    /// Start time that an instance of a recurring event has under its rule; it is set together with
    /// recurringEventId because singleEvents expands series.
    /// </summary>
    [DataContract(Name = "originalStartTime")]  [Serializable]
    [Preserve(AllMembers = true)]
    public class GCDateOriginal
    {
        [DataMember] public string date { get; set; }
        [DataMember] public string dateTime { get; set; }
        [DataMember] public string timeZone { get; set; }
    }

    [DataContract(Name = "item")] [Serializable]
    [Preserve(AllMembers = true)]
    public class Item
    {
        /// <summary>
        /// kind has no DataMember attribute, so a data-contract serializer leaves it unset.
        /// </summary>
        public string kind { get; set; }
        [DataMember] public string etag { get; set; }
        [DataMember] public string id { get; set; }
        [DataMember] public string status { get; set; }
        [DataMember] public string htmlLink { get; set; }
        [DataMember] public string created { get; set; }
        [DataMember] public string updated { get; set; }
        [DataMember] public string summary { get; set; }
        [DataMember] public string description { get; set; }
        [DataMember] public string location { get; set; }
        [DataMember] public string colorId { get; set; }
        [DataMember] public GCUser creator { get; set; }
        [DataMember] public GCUser organizer { get; set; }
        [DataMember] public GCDateStart start { get; set; }
        [DataMember] public GCDateEnd end { get; set; }
        [DataMember] public string transparency { get; set; }
        [DataMember] public string iCalUID { get; set; }
        [DataMember] public int sequence { get; set; }
        [DataMember] public string recurringEventId { get; set; }
        [DataMember] public GCDateOriginal originalStartTime { get; set; }
    }

    /// <summary>
    /// Top level of the events list; items holds the events, and nextPageToken is present when
    /// there are more results than one page holds.
    /// </summary>
    [DataContract(Name = "RootObject")]   [Serializable]
    [Preserve(AllMembers = true)]
    public class GoogleCalendarRootObject
    {
        [DataMember] public string kind { get; set; }
        [DataMember] public string etag { get; set; }
        [DataMember] public string summary { get; set; }
        [DataMember] public string description { get; set; }
        [DataMember] public string updated { get; set; }
        [DataMember] public string timeZone { get; set; }
        [DataMember] public string accessRole { get; set; }
        [DataMember] public string nextPageToken { get; set; }
        [DataMember] public List<Item> items { get; set; }
    }
}
