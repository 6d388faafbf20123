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
	}
}
