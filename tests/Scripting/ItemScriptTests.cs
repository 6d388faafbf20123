using System;
using Xunit;

namespace Tests.Scripting
{
	// An item's script (its Script column in the app's data, which the app reads with the item's other columns): a
	// button of the screen's template runs the script's handler for its click, here the form's Send (job 72), which
	// opens a page.
	public class ItemScriptTests
	{
		[Fact]
		public void ATemplateButtonRunsTheItemsScript()
		{
			var app = new AppDefinition();
			var form = app.Add(AppDefinition.Menu, "Form", "Form",
				"Formbuilder=<layout version=\"1\"><container direction=\"V\"><textfield name=\"txtName\" label=\"Name\" /><button name=\"btnSubmit\" value=\"Send\" /></container></layout>");
			app.Data.Tables["ApplicationItems"].Columns.Add("Script");
			app.Item(form)["Script"] = "btnSubmit.click => app.openwebsite(\"Thanks\", \"http://127.0.0.1:9/thanks\")";
			using var device = new Device(app);

			var output = device.Run("click Form", "click Send", "tree");

			Assert.Contains("TextView \"Thanks\"", output.Substring(output.LastIndexOf("clicked", StringComparison.Ordinal)));
		}

		// A script goes on after app.email opens the mail app, here to open a page, instead of waiting for ever on the
		// mail's completion.
		[Fact]
		public void AScriptGoesOnAfterItOpensAMail()
		{
			var app = new AppDefinition();
			var form = app.Add(AppDefinition.Menu, "Form", "Form",
				"Formbuilder=<layout version=\"1\"><container direction=\"V\"><button name=\"btnSubmit\" value=\"Send\" /></container></layout>");
			app.Data.Tables["ApplicationItems"].Columns.Add("Script");
			app.Item(form)["Script"] = "btnSubmit.click => { app.email(\"ann@example.org\", \"Hello\", \"Hi\"); app.openwebsite(\"Thanks\", \"http://127.0.0.1:9/thanks\"); }";
			using var device = new Device(app);

			var output = device.Run("click Form", "click Send", "tree");

			Assert.Contains("host: intent android.intent.action.SEND type=text/html android.intent.extra.EMAIL=\"ann@example.org\"", output);
			Assert.Contains("TextView \"Thanks\"", output.Substring(output.LastIndexOf("clicked", StringComparison.Ordinal)));
		}

		// A name that the screen's class has only as an instance property (SkipScreenOnBackNavigation) is kept on the
		// item as its own value, instead of calling the screen's setter with no screen.
		[Fact]
		public void SettingAScreensScriptPropertyOnItsItemKeepsTheValue()
		{
			var item = new Pelvedor.ApplicationItem { ControllerType = typeof(Pelvedor.Contact) };

			item.SetProperty("SkipScreenOnBackNavigation", "True");

			Assert.Equal("True", item.GetProperty("SkipScreenOnBackNavigation"));
		}
	}
}
