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
	}
}
