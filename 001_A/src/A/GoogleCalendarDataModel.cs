using System;
using System.IO;
using System.Linq;
using System.Web;
using Pelvedor;
using MitaDex;

namespace A
{
	/// <summary>
	/// This data model is designed for the Google Calendar event source
	/// </summary>
	[VLJ("Events", 5, "GoogleCalendar")]
	[YGJ(AllMembers = true)]
	internal sealed class GoogleCalendarDataModel : Pelvedor.DataConnector<Pelvedor.IDataSource>
	{
		private const String ApiKey = "YOUR_GOOGLE_API_KEY";

		/// <summary>
		/// Placeholders: {0} calendar id, {1} API key, {2} and {3} the URL-encoded time window;
		/// singleEvents expands recurring events so orderBy=startTime is accepted.
		/// </summary>
		private const String CalendarEventsUrlFormat = "https://www.googleapis.com/calendar/v3/calendars/{0}/events?&maxResults=2500&orderBy=startTime&singleEvents=true&timeMin={2}&timeMax={3}&key={1}";

		// An cache for all web-loaded models
		internal static MLJ<String, String> Cal;

		public GoogleCalendarDataModel()
		{
		}

		// Initializer
		static GoogleCalendarDataModel()
		{
			// Create cache object
			// Never more often than once every hour
			Cal = new MLJ<String, String>(10, "Google", String.Empty, PrimaryUpdateEventLogic,
				new TimeSpan(1, 0, 0), 8, null);
		}

		/// <summary>
		/// Builds the webservice record for the calendar events request
		/// </summary>
		protected NetworkRequest GetWebserviceRecord(XGT r)
		{
			// The window runs from six months before today to twelve months after; for today 2
			// March that is 2 September of last year to 2 March next year.
			String url = String.Format(CalendarEventsUrlFormat,
				MakeKey(r), GetApiKey(),

				// The age of requsted records is half a year.
				HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(-6).ToString("yyyy-MM-ddTHH:mm:ssZ")),

				// We want events for the rest of the year (the next 12 months)
				HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(12).ToString("yyyy-MM-ddTHH:mm:ssZ"))
				);
			// The cache key is the URL hash, so the same calendar on a different day misses the
			// cache because the window changes.
			return new NetworkRequest(url, (url.GetHashCode()).ToString(), String.Empty, null, null);
		}

		/// <summary>
		/// Returns the API key to be used in the Google Calendar API call.
		/// The key can be assigned on the widget, otherwise a default is used.
		/// </summary>
		private String GetApiKey()
		{
            // With no matching widget on the visual root the key is empty, not the default.
            var widget = MRT.MitaDex.UT.VisualRoot.Children.FirstOrDefault(Y => Y.Widget == NZT.U);
			// sanity
			if (widget == null) return String.Empty;
			// sanity
			var key = Global.DBString(widget[KeyCalendarID]);
			// sanity
			if (String.IsNullOrEmpty(key)) return KeyDefault;
			// default
			return key;
		}

		
		/// <summary>
		/// The calendar id comes from the calendar field, else the data table id, else an empty
		/// string.
		/// </summary>
		protected override String MakeKey(XGT r)
		{
			if (String.IsNullOrEmpty(r[KeyCalendar])) return r[KeyDataTableId] ?? String.Empty;
			return r[KeyCalendar];
		}

		protected override Pelvedor.IDataSource MakeDataSource(XGT r)
		{
			var wsr = GetWebserviceRecord(r);
			// Create a preset data model source
			return new CBT<GoogleCalendarRootObject, String, String>(wsr, Cal, ReadStream);
		}


		/// <summary>
		/// Computes the cache key for a webservice record
		/// </summary>
        private static String PrimaryUpdateEventLogic(NetworkRequest m)
        {
            // Must match the key built in GetWebserviceRecord so cached entries are found.
            return m.Url.GetHashCode().ToString();
        }

		/// <summary>
		/// Disposing the reader also disposes the stream passed in.
		/// </summary>
		private static String ReadStream(MemoryStream stream)
		{
			using (var reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}
	}

}
