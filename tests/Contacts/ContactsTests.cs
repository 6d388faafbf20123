using System.Linq;
using Android.App;
using Android.Content;
using Pelvedor;
using Pelvedor.IoC;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Xunit;

namespace Tests.Contacts
{
	// A script's app.AddContact hands the fields to the registered contacts service (as its [ServiceRegistration]
	// says), which opens the device's contact editor filled in from the screen that is open.
	[Collection("Device")]
	public class ContactsTests
	{
		public class Screen : Activity
		{
		}

		[Fact]
		public void AddContactOpensTheContactEditorWithNameMailAndEachPhone()
		{
			ServiceLocator.Default.RegisterType(typeof(IContactsService), typeof(ContactsService), null, RegistrationType.Singleton);
			Runtime.ApplicationInstance.CurrentActivity = ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Screen)));
			int before = ActivityThread.Started.Count;

			ActivityThread.RunOnMain(() => new AppCommands().AddContact("Ann", "Lee", "ann@example.org", "0101,0202"));
			ActivityThread.RunOnMain(() => new AppCommands().AddContact("Ann", null, "ann@example.org", null));
			ActivityThread.RunOnMain(() => { });

			Intent edit = ActivityThread.Started.Skip(before).Single();
			Assert.Equal(Intent.ActionInsertOrEdit, edit.Action);
			Assert.Equal("Ann Lee", edit.GetStringExtra("name"));
			Assert.Equal("ann@example.org", edit.GetStringExtra("email"));
			Assert.Equal("0101", edit.GetStringExtra("phone"));
			Assert.Equal("0202", edit.GetStringExtra("secondary_phone"));
		}
	}
}
