// Part of the app builder's server stand-in (stubs/AppServer): the poll's hub (votingHub, at system.liveservice). The
// devices of a poll item join its room (join(user, item, "")); its master asks a question (NewQuestion(item, name,
// choices, seconds)), which goes to the room's devices as newQuestion("<question id>_<name>_<ms left>_<server ticks>_<choices>");
// the devices answer (SendAnswer(user, item, question, choice index)), one answer a user, the master's too (he gets the
// choices as well); when every device still in the room has answered (a device that went leaves the room, its answer
// stays counted), or when the time is up, the room gets the counted answers as pollResult("<question id>_0_<total>_<choice>=<count>;...").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace AppServer
{
	internal sealed class VotingHub : Hub
	{
		readonly Dictionary<string, PollRoom> rooms = new Dictionary<string, PollRoom>(StringComparer.OrdinalIgnoreCase);

		internal VotingHub(Server server)
			: base(server, "votingHub")
		{
		}

		internal override JsonNode Invoke(HubClient caller, string method, JsonArray args)
		{
			lock (rooms)
			{
				switch (method.ToLowerInvariant())
				{
					case "join":
						var joined = RoomOf((string)args[1]);
						if (!joined.Devices.Contains(caller))
							joined.Devices.Add(caller);
						Server.Write("poll: {0} joined {1} ({2} devices)", (string)args[0], (string)args[1], joined.Devices.Count);
						if (joined.Timer != null)
							caller.Call(this, "newQuestion", QuestionText(joined));
						return null;
					case "newquestion":
						var room = RoomOf((string)args[0]);
						room.Timer?.Dispose();
						room.Question = Guid.NewGuid();
						room.Name = (string)args[1];
						room.Choices = ((string)args[2] ?? string.Empty).Split(new[] { ';', ',' });
						room.Ends = DateTime.UtcNow.AddSeconds((int)args[3]);
						room.Answers.Clear();
						room.Answered.Clear();
						if (!room.Devices.Contains(caller))
							room.Devices.Add(caller);
						foreach (var device in room.Devices.ToList())
							device.Call(this, "newQuestion", QuestionText(room));
						Server.Write("poll: question '{0}' ({1}) for {2} devices, {3}s", room.Name, string.Join(",", room.Choices), room.Devices.Count, (int)args[3]);
						room.Timer = new Timer(_ => { lock (rooms) Finish(room); }, null, (int)args[3] * 1000, Timeout.Infinite);
						return null;
					case "sendanswer":
						var asked = RoomOf((string)args[1]);
						if (asked.Timer == null || !string.Equals(asked.Question.ToString(), (string)args[2], StringComparison.OrdinalIgnoreCase))
							throw new InvalidOperationException("No such question open.");
						asked.Answers[(string)args[0]] = (int)args[3];
						asked.Answered.Add(caller);
						Server.Write("poll: {0} answered '{1}'", (string)args[0], asked.Choices.ElementAtOrDefault((int)args[3]));
						if (asked.Devices.All(asked.Answered.Contains))
							Finish(asked);
						return null;
				}
				throw new InvalidOperationException("votingHub has no method " + method + ".");
			}
		}

		internal override void Disconnected(HubClient client)
		{
			lock (rooms)
				foreach (var room in rooms.Values)
					if (room.Devices.Remove(client) && room.Devices.All(room.Answered.Contains))
						Finish(room);
		}

		PollRoom RoomOf(string item)
		{
			if (!rooms.TryGetValue(item ?? string.Empty, out var room))
				rooms[item ?? string.Empty] = room = new PollRoom();
			return room;
		}

		static string QuestionText(PollRoom room)
		{
			var left = Math.Max(0, (int)(room.Ends - DateTime.UtcNow).TotalMilliseconds);
			return room.Question + "_" + room.Name + "_" + left + "_" + DateTime.UtcNow.Ticks + "_" + string.Join(";", room.Choices);
		}

		void Finish(PollRoom room)
		{
			if (room.Timer == null)
				return;
			room.Timer.Dispose();
			room.Timer = null;
			var counts = room.Choices.Select((choice, index) => choice + "=" + room.Answers.Values.Count(vote => vote == index));
			var result = room.Question + "_0_" + room.Answers.Count + "_" + string.Join(";", counts);
			Server.Write("poll: result of '{0}': {1}", room.Name, result);
			foreach (var device in room.Devices.ToList())
				device.Call(this, "pollResult", result);
		}
	}
}
