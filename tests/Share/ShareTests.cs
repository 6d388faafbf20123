using Xunit;

namespace Tests.Share
{
	// Job 113: a form button's script runs app.FacebookShare, which goes through the share service that its
	// [ServiceRegistration] registers to the send screen of Facebook's app.
	public class ShareTests
	{
		[Fact]
		public void FacebookShareSendsTheMessageImageAndLinkToFacebooksApp()
		{
			var app = new AppDefinition();
			var form = app.Add(AppDefinition.Menu, "Tell", "Form",
				"Formbuilder=<layout version=\"1\"><container direction=\"V\"><button name=\"btnShare\" value=\"Share\" /></container></layout>");
			app.Data.Tables["ApplicationItems"].Columns.Add("Script");
			app.Item(form)["Script"] = "btnShare.click => app.facebookshare(\"Concert tonight\", \"http://example.org/c\", \"http://example.org/c.png\")";
			using var device = new Device(app);

			var output = device.Run("click Tell", "click Share", "waitfor host: intent android.intent.action.SEND ");

			Assert.Contains("host: intent android.intent.action.SEND type=text/plain package=com.facebook.katana android.intent.extra.TEXT=\"Concert tonight\nhttp://example.org/c.png\nhttp://example.org/c\"", output.Replace("\r", ""));
		}
	}
}
