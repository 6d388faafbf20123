using System;
using System.Linq;
using Android.App;
using Xunit;

namespace Tests.Forms
{
	// Screens with the fields and buttons their items configure, opened from the app's first menu.
	public class FormScreenTests
	{
		// Job 74: the contact form shows its header and a labelled field for each field its item shows.
		[Fact]
		public void ContactFormShowsTheFieldsItsItemShows()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Write us", "ContactForm", "HeaderText=Tell us", "ShowFieldOne=true", "FieldOneLabel=Name", "ShowFieldFour=true", "FieldFourLabel=Message");
			using var device = new Device(app);

			var output = device.Run("click Write us", "tree");

			Tree.Shows(output, "ScrollView #rootview", "LinearLayout #linContent", "DWWebView #wvHeader", "LinearLayout #linContainer",
				"DWLabel \"Name\"", "DWTextField", "DWLabel \"Message\"", "DWTextArea");
		}

		// Job 74: the keyboard's Done key in the last field, a single-line one, sends the form: its thank-you page shows.
		[Fact]
		public void ContactFormSendsOnTheDoneKeyOfItsLastField()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Write us", "ContactForm", "ShowFieldOne=true", "FieldOneLabel=Name", "ThankYouMessage=Thanks for writing");
			using var device = new Device(app);

			var output = device.Run("click Write us", "type DWTextField[0] Ann", "enter DWTextField[0]", "show Thanks for writing");

			Assert.Contains("\"Thanks for writing\"", output);
		}

		// Job 11: the app's info screen (reached from a sub-menu, the first menu keeps it for its info button) shows the
		// app's name and its share and support buttons; a white-labelled app shows no footer.
		[Fact]
		public void AppInfoShowsTheAppsNameAndItsButtons()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "IsWhitelabeled", "true");
			app.Add(app.Add(AppDefinition.Menu, "More", "Menu", "Weergave=2"), "Info", "AppInfo");
			using var device = new Device(app);

			var output = device.Run("click More", "click Info", "tree");

			Tree.Shows(output, "ScrollView #scrlView", "LinearLayout #Root", "DWImageView #ivLogo", "TextView #tvInfoHeading \"Application\"",
				"LinearLayout #linButtons", "DWButton #btnRate \"Share this app\"", "DWButton #btnProblem \"I need support\"", "ImageView #imgFooter (gone)");
		}

		// Job 73: a contact card without any contact details shows its empty text.
		[Fact]
		public void ContactCardWithoutDetailsShowsItsEmptyText()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Reach us", "Contact");
			using var device = new Device(app);

			var output = device.Run("click Reach us", "tree");

			Tree.Shows(output, "FrameLayout #RootContainer", "TextView #16908292 \"No data available\"", "ScrollView #scrlContent (gone)", "TableLayout #tblContact");
		}

		// Job 72: a form whose Send runs its web service from the item's script (GuestWS.execute(), the web service named
		// by its caption) says so when a required field is empty, sends the typed field (the listener answers as the
		// device's proxy) and then shows its thank-you page.
		[Fact]
		public void FormSendsItsFieldsThroughItsWebServiceFromItsScript()
		{
			var app = new AppDefinition();
			var service = app.Add(AppDefinition.Root, "GuestWS", "", "IsLive=true", "Url=http://guests.example.org/add",
				"InputDefinition=<definition><param name=\"name\" style=\"Query\" datatype=\"xsd:string\" required=\"true\" /></definition>",
				"OutputDefinition=<definition><datatable id=\"5D9936AF-02BA-46F4-B376-BB203A2AD20D\" name=\"guests\" path=\"guests\" isarray=\"1\">" +
				"<datafield id=\"6e1f3a9c-2d4b-4c8e-9f07-3b5a7d1c9e11\" name=\"name\" path=\"guests/name\" type=\"3E29102E-FBD6-E111-BE16-00155D130A1E\" /></datatable></definition>");
			app.Item(service)["WidgetId"] = new Guid("F31D0E1B-B4F9-4D4E-A523-F965A05B466C");
			var form = app.Add(AppDefinition.Menu, "Guestbook", "Form", "DataProviderId=" + service, "ThankYouMessage=Thanks for signing",
				"Formbuilder=<layout version=\"1\"><container direction=\"V\"><textfield name=\"txtName\" label=\"Name\" binding=\"GuestWS.name\" /><button name=\"btnSubmit\" value=\"Send\" /></container></layout>");
			app.Data.Tables["ApplicationItems"].Columns.Add("Script");
			app.Item(form)["Script"] = "btnSubmit.click => GuestWS.execute()";
			using var listener = new Listener(head => head.StartsWith("GET http://guests.example.org/add?name=Ann ") ? "{\"guests\":[{\"name\":\"Ann\"}]}" : null);
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Guestbook", "click Send", "click OK", "type DWTextField[0] Ann", "click Send", "show Thanks for signing");

			Assert.Contains("host: dialog \"Application\" \"Please fill out all the required fields.\"", output.Substring(0, output.IndexOf("chose OK")));
			Assert.Contains(listener.Requests, head => head.StartsWith("GET http://guests.example.org/add?name=Ann "));
			Assert.Contains("\"Thanks for signing\"", output);
		}

		// Job 72: a typed value with a space reaches a POST web service encoded once (WebWorkerService builds its query).
		[Fact]
		public void FormSendsATypedValueWithASpaceEncodedOnce()
		{
			var app = new AppDefinition();
			var service = app.Add(AppDefinition.Root, "GuestWS", "", "IsLive=true", "Method=1", "Url=http://guests.example.org/add",
				"InputDefinition=<definition><param name=\"name\" style=\"Query\" datatype=\"xsd:string\" required=\"true\" /></definition>",
				"OutputDefinition=<definition><datatable id=\"5D9936AF-02BA-46F4-B376-BB203A2AD20D\" name=\"guests\" path=\"guests\" isarray=\"1\">" +
				"<datafield id=\"6e1f3a9c-2d4b-4c8e-9f07-3b5a7d1c9e11\" name=\"name\" path=\"guests/name\" type=\"3E29102E-FBD6-E111-BE16-00155D130A1E\" /></datatable></definition>");
			app.Item(service)["WidgetId"] = new Guid("F31D0E1B-B4F9-4D4E-A523-F965A05B466C");
			var form = app.Add(AppDefinition.Menu, "Guestbook", "Form", "DataProviderId=" + service, "ThankYouMessage=Thanks for signing",
				"Formbuilder=<layout version=\"1\"><container direction=\"V\"><textfield name=\"txtName\" label=\"Name\" binding=\"GuestWS.name\" /><button name=\"btnSubmit\" value=\"Send\" /></container></layout>");
			app.Data.Tables["ApplicationItems"].Columns.Add("Script");
			app.Item(form)["Script"] = "btnSubmit.click => GuestWS.execute()";
			using var listener = new Listener(head => head.StartsWith("POST http://guests.example.org/add?") ? "{\"guests\":[]}" : null);
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			device.Run("click Guestbook", "type DWTextField[0] \"Ann Lee\"", "click Send", "show Thanks for signing");

			Assert.Contains(listener.Requests, head => head.StartsWith("POST http://guests.example.org/add?name=Ann+Lee "));
		}

		// Job 72: the Clear option of a form's image picker empties the web service parameter that the picker binds to.
		[Fact]
		public void TheImagePickersClearEmptiesItsBoundParameter()
		{
			ActivityThread.RunOnMain(() =>
			{
				var parameter = new Pelvedor.DataModel.WSInputParameter();
				var picker = new Pelvedor.DWImagePicker(Application.Context, new Pelvedor.Style(null)) { ParameterBinding = parameter, Value = "data:image/png;base64, AAAA" };
				picker.Bind();
				picker.PerformClick();
				var popup = ActivityThread.Dialogs.OfType<AlertDialog>().Last(dialog => dialog.Items != null && dialog.Items.Contains("Clear"));

				popup.PerformItemClick(popup.Items.IndexOf("Clear"));

				Assert.Null(parameter.GetValue());
			});
		}
	}
}
