// Part of the app builder's server stand-in (stubs/AppServer): the live hubs, the part of the SignalR 2 protocol that the
// app's client (Microsoft.AspNet.SignalR.Client 2.4.2, HubConnection) uses, under any address that ends in /signalr/
// (the settings' system.liveservice for the poll's votingHub and system.liveview for the live view's liveViewHub):
//   GET  negotiate   the connection's id and token; no web sockets, so the client's transport is server-sent events
//   GET  connect     the event stream (HubClient): the init message, then the hubs' calls of the client's methods
//   GET  reconnect   the same stream again
//   GET  start       { Response: started }
//   POST send        form field data, a hub invocation { H, M, A, I }: the hub runs it, the answer is { I, R } or { I, E }
//   GET  ping        { Response: pong }
//   POST abort       the client stops: its hubs let it go (so does a client whose event stream is gone: a write to it fails)
// The live view's own addresses (status, command) go to its hub (LiveViewHub).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace AppServer
{
	internal sealed class Hubs
	{
		readonly Server server;
		readonly Dictionary<string, HubClient> clients = new Dictionary<string, HubClient>();

		internal Hubs(Server server)
		{
			this.server = server;
			Voting = new VotingHub(server);
			LiveView = new LiveViewHub(server, this);
		}

		internal VotingHub Voting { get; }

		internal LiveViewHub LiveView { get; }

		internal IEnumerable<HubClient> Clients
		{
			get
			{
				lock (clients)
					return clients.Values.ToList();
			}
		}

		internal bool Handle(HttpListenerContext context)
		{
			var path = context.Request.Url.AbsolutePath;
			int at = path.LastIndexOf("/signalr/", StringComparison.OrdinalIgnoreCase);
			if (at < 0)
				return LiveView.Handle(context);
			var query = context.Request.QueryString;
			switch (path.Substring(at + "/signalr/".Length).Trim('/').ToLowerInvariant())
			{
				case "negotiate":
					var id = Guid.NewGuid().ToString();
					Answer(context, new JsonObject
					{
						["Url"] = path.Substring(0, at + "/signalr".Length),
						["ConnectionToken"] = id,
						["ConnectionId"] = id,
						["KeepAliveTimeout"] = null,
						["DisconnectTimeout"] = 30.0,
						["ConnectionTimeout"] = 110.0,
						["TryWebSockets"] = false,
						["ProtocolVersion"] = query["clientProtocol"],
						["TransportConnectTimeout"] = 30.0,
						["LongPollDelay"] = 0.0,
					});
					return true;
				case "connect":
				case "reconnect":
					if (query["transport"] != "serverSentEvents")
					{
						Server.Send(context.Response, 400, "text/plain", Encoding.UTF8.GetBytes("Only serverSentEvents is served."));
						return true;
					}
					Client(query, true).Open(context.Response);
					return true;
				case "start":
					var started = Client(query, false);
					server.Write("hub: {0} started ({1})", started == null ? "no hub" : string.Join(", ", started.Hubs.Select(hub => hub.Name)), query["connectionToken"]);
					Answer(context, new JsonObject { ["Response"] = "started" });
					return true;
				case "ping":
					Answer(context, new JsonObject { ["Response"] = "pong" });
					return true;
				case "send":
					Send(context, Client(query, false));
					return true;
				case "abort":
					var gone = Client(query, false);
					if (gone != null)
						Drop(gone);
					Server.Send(context.Response, 200, "text/plain", new byte[0]);
					return true;
			}
			return false;
		}

		/// <summary>The client goes (its abort, or its stream gone): its hubs let it go.</summary>
		void Drop(HubClient gone)
		{
			lock (clients)
				if (!clients.Remove(gone.Id))
					return;
			gone.Close();
			server.Write("hub: {0} left ({1})", string.Join(", ", gone.Hubs.Select(hub => hub.Name)), gone.Id);
			foreach (var hub in gone.Hubs)
				hub.Disconnected(gone);
		}

		/// <summary>The client of the request's connection token; made with the hubs of its connection data at its connect.</summary>
		HubClient Client(System.Collections.Specialized.NameValueCollection query, bool make)
		{
			var token = query["connectionToken"] ?? string.Empty;
			lock (clients)
			{
				if (clients.TryGetValue(token, out var client) || !make)
					return client;
				var names = JsonNode.Parse(query["connectionData"] ?? "[]").AsArray().Select(hub => (string)hub["name"] ?? (string)hub["Name"]);
				var hubs = new Hub[] { Voting, LiveView }.Where(hub => names.Contains(hub.Name, StringComparer.OrdinalIgnoreCase)).ToList();
				client = new HubClient(token, query, hubs, Drop);
				clients[token] = client;
				server.Write("hub: {0} connected ({1})", string.Join(", ", hubs.Select(hub => hub.Name)), token);
				return client;
			}
		}

		void Send(HttpListenerContext context, HubClient caller)
		{
			string form;
			using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				form = reader.ReadToEnd();
			var data = form.Split('&').Select(pair => pair.Split('=', 2)).Where(pair => pair[0] == "data").Select(pair => WebUtility.UrlDecode(pair[1])).FirstOrDefault();
			var invocation = JsonNode.Parse(data ?? "{}");
			var answer = new JsonObject { ["I"] = invocation["I"]?.DeepClone() };
			var hub = caller?.Hubs.FirstOrDefault(h => string.Equals(h.Name, (string)invocation["H"], StringComparison.OrdinalIgnoreCase));
			try
			{
				if (hub == null)
					throw new InvalidOperationException("The connection has no hub " + invocation["H"] + ".");
				var result = hub.Invoke(caller, (string)invocation["M"], invocation["A"]?.AsArray() ?? new JsonArray());
				if (result != null)
					answer["R"] = result;
			}
			catch (Exception e)
			{
				server.Write("hub: {0}.{1} failed: {2}", invocation["H"], invocation["M"], e.Message);
				answer["E"] = e.Message;
			}
			Answer(context, answer);
		}

		static void Answer(HttpListenerContext context, JsonObject answer)
		{
			Server.Send(context.Response, 200, "application/json; charset=UTF-8", Encoding.UTF8.GetBytes(answer.ToJsonString()));
		}
	}
}
