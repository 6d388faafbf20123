using Xunit;

namespace Tests.Contacts
{
	// Job 69: a form button's script (the item's Script column) runs app.AddContact, which hands the fields to the
	// contacts service that its [ServiceRegistration] registers; the service opens the device's contact editor with
	// the name, the mail address and each phone number.
	public class ContactsTests
	{
		[Fact]
		public void AddContactOpensTheContactEditorWithNameMailAndEachPhone()
		{
			var app = new AppDefinition();
			var form = app.Add(AppDefinition.Menu, "Card", "Form",
				"Formbuilder=<layout version=\"1\"><container direction=\"V\"><button name=\"btnAdd\" value=\"Add\" /></container></layout>");
			app.Data.Tables["ApplicationItems"].Columns.Add("Script");
			app.Item(form)["Script"] = "btnAdd.click => app.addcontact(\"Ann\", \"Lee\", \"ann@example.org\", \"0101,0202\")";
			using var device = new Device(app);

			var output = device.Run("click Card", "click Add", "waitfor host: intent android.intent.action.INSERT_OR_EDIT ");

			var edit = output.Substring(output.IndexOf("host: intent android.intent.action.INSERT_OR_EDIT type=vnd.android.cursor.item/contact "));
			edit = edit.Substring(0, edit.IndexOf('\n'));
			foreach (var extra in new[] { "name=\"Ann Lee\"", "email=\"ann@example.org\"", "phone=\"0101\"", "secondary_phone=\"0202\"" })
				Assert.Contains(" " + extra, edit);
		}
	}
}
