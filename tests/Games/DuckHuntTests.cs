using Xunit;

namespace Tests.Games
{
	public class DuckHuntTests
	{
		// Job 71: the game first asks for a role (its template built into the screen's content); the hunter gets
		// the hint label in place of the picker, and not the list of the beacons.
		[Fact]
		public void TheHunterGetsTheHintInPlaceOfThePicker()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Hunt", "DuckHunt");
			using var device = new Device(app);

			var output = device.Run("click Hunt", "tree", "click Hunter", "tree");

			var hunter = output.Substring(output.LastIndexOf("host: activities"));
			Assert.Contains("DWButton \"Duck\"", output.Substring(0, output.IndexOf("clicked")));
			Assert.Contains("DWLabel \"No duck in sight.\"", hunter);
			Assert.Contains("PullToRefreshLayout (gone)", hunter);
			Assert.Contains("DWLinearLayout (gone)\n              DWLabel \"Join the game.", hunter.Replace("\r", ""));
		}
	}
}
