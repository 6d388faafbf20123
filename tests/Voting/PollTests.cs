using System.Threading.Tasks;
using Xunit;

namespace Tests.Voting
{
	// The poll (76) through the live hubs' stand-in (stubs/AppServer, votingHub at system.liveservice) with a master and two
	// voters: the master opens the poll, taps New, gives the poll's password and picks a question from the list; the
	// question reaches every device; a voter answers and leaves (back), and the result waits for every answer of the
	// devices still there, the master's too, and comes back counted (the leaver's answer too). The master's reopened poll
	// goes straight to the questions; those hosts ended, the master's next poll (no password after the restart either)
	// counts his running device alone. The voters look for the question's choices once it is asked, as each wait has a
	// minute of its own and the question comes only after every device has started.
	[Collection("Device")]
	public class PollTests
	{
		[Fact]
		public void AMastersQuestionReachesTheVotersAndTheResultWaitsForEveryAnswer()
		{
			var definition = new AppDefinition();
			definition.Add(AppDefinition.Menu, "Poll", "Poll", "password=secret", "timeout=30", "questions=Lunch?,Pizza;Soup");
			using var server = new ServerHost(definition);
			using var master = server.Device(definition);
			using var voter = server.Device(definition);
			using var late = server.Device(definition);
			master.Log = voter.Log = late.Log = () => server.Log;
			string[] ask = { "click New", "show Lunch?", "click Lunch?", "show Soup" };

			var voting = Task.Run(() => voter.Run("click Poll", "waitfor (3 devices)", "waitfor poll: question", "show Pizza", "click Pizza", "waitfor answered 'Pizza'", "back", "waitfor votingHub left"));
			var lateVoting = Task.Run(() => late.Run("click Poll", "waitfor (3 devices)", "waitfor poll: question", "show Pizza", "waitfor answered 'Soup'", "waitfor answered 'Pizza'", "click Pizza", "show 66%", "tree"));
			var asking = master.Run(["click Poll", "waitfor (3 devices)", "click New", "type EditText[0] secret", "enter EditText[0]", .. ask[1..], "waitfor votingHub left", "click Soup", "show 66%", "tree", "back", "click Poll", "click New", "show Lunch?", "tree"]);
			Task.WaitAll(voting, lateVoting);
			var again = master.Run(["click Poll", "show Please wait for the host", .. ask, "click Soup", "show 100%", "tree"]);

			Assert.Contains("poll: question 'Lunch?' (Pizza,Soup) for 3 devices", server.Log);
			Assert.Matches("DWLabel \"Pizza\"[^%]*DWLabel \"66%\"[^%]*DWLabel \"Soup\"[^%]*DWLabel \"33%\"", asking);
			Assert.Contains("_0_3_Pizza=2;Soup=1", server.Log);
			Tree.Shows(asking, "DWLabel \"Lunch?\"");
			Assert.Matches("DWLabel \"Pizza\"[^%]*DWLabel \"66%\"", lateVoting.Result);
			Assert.Contains("poll: question 'Lunch?' (Pizza,Soup) for 1 devices", server.Log);
			Assert.Matches("DWLabel \"Soup\"[^%]*DWLabel \"100%\"", again);
		}
	}
}
