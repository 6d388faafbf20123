using System.Threading.Tasks;
using Xunit;

namespace Tests.Voting
{
	// The poll (76) through the live hubs' stand-in (stubs/AppServer, votingHub at system.liveservice) with two devices:
	// the master opens the poll, taps New, gives the poll's password and picks a question from the list; the question
	// reaches the voter's device, whose answer comes back to both, counted, as the poll's result.
	[Collection("Device")]
	public class PollTests
	{
		[Fact]
		public void AMastersQuestionReachesTheVoterAndItsAnswerComesBackAsTheResult()
		{
			var definition = new AppDefinition();
			definition.Add(AppDefinition.Menu, "Poll", "Poll", "password=secret", "timeout=30", "questions=Lunch?,Pizza;Soup");
			using var server = new ServerHost(definition);
			using var master = server.Device(definition);
			using var voter = server.Device(definition);
			master.Log = voter.Log = () => server.Log;

			var voting = Task.Run(() => voter.Run("click Poll", "waitfor (2 devices)", "show Pizza", "click Pizza", "show 100%", "tree"));
			var asking = master.Run("click Poll", "waitfor (2 devices)", "click New", "type EditText[0] secret", "enter EditText[0]", "show Lunch?",
				"click Lunch?", "show 100%", "tree");

			Assert.Contains("poll: question 'Lunch?' (Pizza,Soup)", server.Log);
			Assert.Matches("DWLabel \"Pizza\"[^%]*DWLabel \"100%\"", voting.Result);
			Assert.Matches("DWLabel \"Pizza\"[^%]*DWLabel \"100%\"[^%]*DWLabel \"Soup\"[^%]*DWLabel \"0%\"", asking);
		}
	}
}
