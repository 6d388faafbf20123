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
