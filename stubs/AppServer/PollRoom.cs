// Part of the app builder's server stand-in (stubs/AppServer): the room of a poll item at the poll's hub (VotingHub): its
// devices, the question asked last with its choices and end, the answers by user, the devices that answered, and the
// poll's timer.
using System;
using System.Collections.Generic;
using System.Threading;

namespace AppServer
{
	internal sealed class PollRoom
	{
		internal readonly List<HubClient> Devices = new List<HubClient>();
		internal readonly Dictionary<string, int> Answers = new Dictionary<string, int>();
		internal readonly HashSet<HubClient> Answered = new HashSet<HubClient>();
		internal Guid Question;
		internal string Name;
		internal string[] Choices;
		internal DateTime Ends;
		internal Timer Timer;
	}
}
