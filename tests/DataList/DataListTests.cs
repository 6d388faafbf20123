using Xunit;

namespace Tests.DataList
{
	public class DataListTests
	{
		// Job 23: the app's CMS lists are prepared (read from their files) as the app opens, and the data list shows a
		// row per row of its list, in the default template (a label of the row's title field).
		[Fact]
		public void TheDataListShowsTheRowsOfItsListReadAsTheAppOpens()
		{
			var app = new AppDefinition();
			var list = app.AddList(app.Add(AppDefinition.Menu, "Things", "DataList"), "Alpha", "Beta");
			using var device = new Device(app);

			var output = device.Run("click Things", "tree");

			var start = output.Substring(0, output.IndexOf("host: activities:"));
			Assert.Contains("CmsContent_" + list.ToString("N") + ".dat", start);
			Assert.Contains("DWLabel \"Alpha\"", output);
			Assert.Contains("DWLabel \"Beta\"", output);
		}
	}
}
