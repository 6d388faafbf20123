/*
 * Fetches Google Calendar events as JSON for one calendar, cached through a shared static file
 * store. ResolveLink picks the calendar id, and ApiKey picks the key from the active application's
 * Google Calendar widget. GoogleCalendarRequest combines both with a date window into the request
 * URL. Create wraps that request in a Cache object keyed by the hash of the request URL.
 */
#region Using statements

using Pelvedor;
using Pelvedor.DataModels;
using A.J;

using System.Linq;
using System;
using System.IO;

#endregion

namespace A
{
	[Preserve(AllMembers = true)]
	[Events("Events", 5, "GoogleCalendar")]
	sealed class GoogleCalendar : JsonProvider<IEvents>
	{
		const string googleApiKey = @"GOOGLE_API_KEY_PLACEHOLDER";
		/// <summary>
		/// Argument order differs from position in the string: {0} is the calendar, {1} the key,
		/// {2} and {3} the time bounds.
		/// </summary>
		const string googleCalendarApi = @"https://www.googleapis.com/calendar/v3/calendars/{0}/events?&maxResults=2500&orderBy=startTime&singleEvents=true&timeMin={2}&timeMax={3}&key={1}";

		/// <summary>
		/// Same settings as the Bands In Town store (10 items, one-hour validity, streams read to a
		/// string), but saved to its own file.
		/// </summary>
		internal static SwappableMemoryCachedFileStore<string, string> Cache = new SwappableMemoryCachedFileStore<string, string>(10, "Events\\GoogleCalendar.cache", string.Empty, (m) => {
			using (var sr = new StreamReader(m))
			{
				return sr.ReadToEnd();
			}
		}, new TimeSpan(1, 0, 0), 8, null);


		protected WebCommand GoogleCalendarRequest(HubChannel Q)
		{
			// The window runs from midnight today minus six months to midnight today plus twelve
			// months. The T and Z are written as literal text, and UrlEncode turns the colons into
			// %3A. The whole URL string also serves as the command key, via its hash.
			var DataSource = string.Format(googleCalendarApi, this.ResolveLink(Q), ApiKey, System.Web.HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(-6).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'")), System.Web.HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(12).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'")));
			return new WebCommand(DataSource, DataSource.GetHashCode().ToString());
		}

		protected override string ResolveLink(HubChannel Q)
		{
			// Id wins when it is non-empty; otherwise Channel is used, and an empty string when
			// both are missing.
			var DataSource = Q["Id"];

			if (string.IsNullOrEmpty(DataSource))
			{
				return Q["Channel"] ?? "";
			}
			return Q["Id"];
		}


		protected override IEvents Create(HubChannel Q)
		{
			var V = this.GoogleCalendarRequest( Q);
			return new Cache<Pelvedor.GoogleCalendarRootObject, string, string>( V, Cache, (s) => (s.Url).GetHashCode().ToString());
		}


		string ApiKey
		{
			get
			{
				// Only the first child widget of type GoogleCalendar is used. With no such widget
				// the key is empty, and with a widget whose Account is empty the built-in constant
				// is used.
				var googleCalender = UBL.MitaDex.ActiveApplication.VisualRoot.Children.FirstOrDefault(m => m.Widget == WidgetIds.GoogleCalendar);
				if (googleCalender == null)
				{
					return string.Empty;
				}

				var key = googleCalender["Account"].AsString();
				if (string.IsNullOrEmpty(key))
				{
					return googleApiKey;
				}
				return key;
			}
		}
	}
}
