using System;
using System.Linq;
using Android.App;
using Android.Content;
using Pelvedor;
using Pelvedor.IoC;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Xunit;

namespace Tests.Calendar
{
	// A script's app.AddEvent asks the registered calendar service (as its [ServiceRegistration] says) to open the
	// device calendar's editor from the screen that is open.
	[Collection("Device")]
	public class CalendarTests
	{
		public class Screen : Activity
		{
		}

		// Job 57: from the start, a form button whose script adds an event opens the device calendar's editor.
		[Fact]
		public void AButtonsScriptAddsTheEventToTheDeviceCalendar()
		{
			var app = new Tests.AppDefinition();
			var form = app.Add(Tests.AppDefinition.Menu, "Form", "Form", "Formbuilder=<layout version=\"1\"><container direction=\"V\"><button name=\"btnAdd\" value=\"Add\" /></container></layout>");
			app.Data.Tables["ApplicationItems"].Columns.Add("Script");
			app.Item(form)["Script"] = "btnAdd.click => app.addevent(\"Concert\", \"2026-12-20 20:00\", \"\", \"Ahoy\", \"http://example.org/c\")";
			using var device = new Tests.Device(app);

			var output = device.Run("click Form", "click Add");

			Assert.Contains("host: intent android.intent.action.EDIT type=vnd.android.cursor.item/event title=\"Concert\" description=\"http://example.org/c\"", output);
			Assert.Contains("eventLocation=\"Ahoy\"", output);
		}

		// Jobs 55-57: "Events" lists its source's events in an upcoming and a past group: those of its CMS list (of the
		// Activiteiten type) and a BandsInTown artist's concerts (asked through the listener); a tapped concert opens its detail.
		[Fact]
		public void EventsListsItsSourcesEventsByGroupAndOpensOne()
		{
			var app = new Tests.AppDefinition();
			var list = app.AddList(app.Add(Tests.AppDefinition.Menu, "Agenda", "Events", "datasource=1"), "Festival", "Old fair");
			app.SetListType(list, "E928102E-FBD6-E111-BE16-00155D130A1E");
			var rows = app.Data.Tables["CmsContent_" + list.ToString("N")];
			rows.Columns.Add("PublishDateTime", typeof(DateTime));
			rows.Rows[0]["PublishDateTime"] = DateTime.Today.AddDays(30);
			rows.Rows[1]["PublishDateTime"] = DateTime.Today.AddDays(-30);
			app.Add(Tests.AppDefinition.Menu, "Concerts", "Events", "datasource=2", "SearchPhrase=The Band");
			using var listener = new Tests.Listener(head => head.StartsWith("GET http://api.bandsintown.com/artists/The%20Band/events.json?") ?
				"[{\"datetime\":\"" + DateTime.Today.AddDays(20).ToString("yyyy-MM-dd") + "T20:00:00\",\"venue\":{\"name\":\"Paradiso\",\"city\":\"Amsterdam\",\"country\":\"Netherlands\"}}]" : null);
			using var device = new Tests.Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Agenda", "show Old fair", "back", "click Concerts", "show Paradiso", "click Paradiso", "show Save event");

			Tests.Tree.Shows(output.Substring(0, output.IndexOf("host: activities: WidgetFragmentActivity\n", output.IndexOf("\"Old fair\""))), "TextView #titleTextView \"Upcoming\"",
				"TextView #textview_title \"Festival\"", "TextView #titleTextView \"Past\"", "TextView #textview_title \"Old fair\"");
			Tests.Tree.Shows(output, "TextView \"Amsterdam, Netherlands\"", "TextView \"Paradiso\"", "DWButton \"Save event\"");
		}

		[Fact]
		public void AddEventOpensTheCalendarEditorWithTheEventsFields()
		{
			ServiceLocator.Default.RegisterType(typeof(ICalendarService), typeof(CalendarService), null, RegistrationType.Singleton);
			Runtime.ApplicationInstance.CurrentActivity = ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Screen)));
			int before = ActivityThread.Started.Count;

			ActivityThread.RunOnMain(() => new AppCommands().AddEvent("Concert", "2026-12-20 20:00", null, "Ahoy", "http://example.org/c"));
			ActivityThread.RunOnMain(() => new AppCommands().AddEvent(null, "2026-12-20 20:00", null, "Ahoy", null));
			ActivityThread.RunOnMain(() => { });

			Intent edit = ActivityThread.Started.Skip(before).Single();
			Assert.Equal(Intent.ActionEdit, edit.Action);
			Assert.Equal("Concert", edit.GetStringExtra("title"));
			Assert.Equal("http://example.org/c", edit.GetStringExtra("description"));
			Assert.Equal("Ahoy", edit.GetStringExtra("eventLocation"));
			Assert.Equal(new DateTimeOffset(new DateTime(2026, 12, 20, 20, 0, 0)).ToUnixTimeMilliseconds(), edit.Extras.GetLong("beginTime"));
			Assert.True(edit.GetBooleanExtra("allDay", false));
		}

		// Job 56: a Last.fm events reply gives each event the URLs of its images by size.
		[Fact]
		public void ALastFmEventsImagesHaveTheirUrls()
		{
			var result = XmlHelper.Deserialze<Pelvedor.DataModels.LastFMResult>("<lfm status=\"ok\"><events artist=\"The Band\"><event><title>Tour</title>" +
				"<image size=\"small\">http://example.org/s.jpg</image><image size=\"large\">http://example.org/l.jpg</image></event></events></lfm>");

			var images = result.ResultWrapper.Events.Single().Images;
			Assert.Equal(new[] { "small http://example.org/s.jpg", "large http://example.org/l.jpg" }, images.Select(i => i.Size + " " + i.Url));
		}

		// Job 56: "Events" with a Last.fm artist lists the artist's concerts of Last.fm's events reply (asked through the listener).
		[Fact]
		public void ALastFmSourceListsTheArtistsConcerts()
		{
			var app = new Tests.AppDefinition();
			app.Add(Tests.AppDefinition.Menu, "Concerts", "Events", "datasource=3", "SearchPhrase=The Band");
			using var listener = new Tests.Listener(head => head.StartsWith("GET http://ws.audioscrobbler.com/2.0/?method=artist.getevents&artist=The%20Band&") ?
				"<lfm status=\"ok\"><events artist=\"The Band\"><event><title>Tour</title><artists><artist>The Band</artist><headliner>The Band</headliner></artists>" +
				"<venue><name>Paradiso</name><location><geo:point xmlns:geo=\"http://www.w3.org/2003/01/geo/wgs84_pos#\"><geo:lat>52.36</geo:lat><geo:long>4.88</geo:long></geo:point>" +
				"<city>Amsterdam</city><country>Netherlands</country></location></venue><startDate>" + DateTime.Today.AddDays(20).ToString("yyyy-MM-dd") + " 20:00:00</startDate></event></events></lfm>" : null);
			using var device = new Tests.Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Concerts", "show Paradiso");

			Tests.Tree.Shows(output, "TextView #textview_subtitle \"Paradiso\"", "TextView #textview_title \"Amsterdam, Netherlands\"");
		}
	}
}
