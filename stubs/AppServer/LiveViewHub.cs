// Part of the app builder's server stand-in (stubs/AppServer): the live view (system.liveview). A device of a designer
// reads the status (GET <liveview>/status?user=<e-mail>: the PreviewStatus XML with the hub's name and the designer's
// browser sessions) and connects to the hub (liveViewHub) with its user in the query. The designers' sessions are the
// sign-ins of the designers at this server (the mobile web service's login); they go to the user's devices as
// designers([{ SessionId, FriendlyName, DisplayName }]) when one signs in. The designer's web page is not rebuilt: a
// designer's command (the JSON that the mirror's web methods take, { method, timestamp, params }) is given from outside,
//   POST <liveview>/command?user=<e-mail>   (no user: every device)
// and goes to the user's devices as command(json), to the devices whose query's device signed in as him (the deviceCode
// of Login2/LoginWithUser: a device after an outside sign-in has no user) and to those that joined his session. The
// devices invoke connect(session) (a device without user, as after a designer's outside sign-in, is offered every session
// and joins the one chosen), debugInfo(json) and leave.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace AppServer
{
	internal sealed class LiveViewHub : Hub
	{
		readonly Hubs hubs;
		readonly Dictionary<string, JsonObject> sessions = new Dictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<HubClient, string> joined = new Dictionary<HubClient, string>();
		readonly Dictionary<string, string> signedIn = new Dictionary<string, string>();

		internal LiveViewHub(Server server, Hubs hubs)
			: base(server, "liveViewHub")
		{
			this.hubs = hubs;
		}

		/// <summary>A designer signed in at the server on the device with the code: his browser session, which his devices get.</summary>
		internal void SignIn(string email, string name, string deviceCode)
		{
			JsonArray list;
			lock (sessions)
			{
				signedIn[deviceCode ?? string.Empty] = email;
				sessions[email] = new JsonObject { ["SessionId"] = Guid.NewGuid().ToString(), ["FriendlyName"] = email, ["DisplayName"] = name };
				list = Sessions(email);
			}
			foreach (var device in Devices(email))
				device.Call(this, "designers", list.DeepClone());
		}

		internal bool Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var path = request.Url.AbsolutePath.TrimEnd('/');
			var user = request.QueryString["user"];
			if (request.HttpMethod == "GET" && path.EndsWith("/status", StringComparison.OrdinalIgnoreCase))
			{
				JsonArray list;
				lock (sessions)
					list = Sessions(user);
				var status = new XElement("PreviewStatus", new XElement("Status", "Online"), new XElement("Protocol", 2), new XElement("HubUrl", string.Empty),
					new XElement("HubName", Name), new XElement("UserMessage", string.Empty),
					new XElement("AvailableBrowsers", list.Select(session => new XElement("WebSession",
						new XElement("SessionId", (string)session["SessionId"]), new XElement("FriendlyName", (string)session["FriendlyName"]),
						new XElement("DisplayName", (string)session["DisplayName"])))));
				Server.Send(context.Response, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(status.ToString()));
				return true;
			}
			if (request.HttpMethod == "POST" && path.EndsWith("/command", StringComparison.OrdinalIgnoreCase))
			{
				string body;
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				var command = JsonNode.Parse(body);
				foreach (var device in Devices(user))
					device.Call(this, "command", command.DeepClone());
				var devices = Devices(user).ToList();
				Server.Write("liveview: command {0} to {1} devices", (string)command["method"], devices.Count);
				Server.Send(context.Response, 200, "text/plain", Encoding.UTF8.GetBytes(devices.Count + " devices\n"));
				return true;
			}
			return false;
		}

		internal override JsonNode Invoke(HubClient caller, string method, JsonArray args)
		{
			switch (method.ToLowerInvariant())
			{
				case "connect":
					lock (sessions)
						joined[caller] = (string)args[0];
					Server.Write("liveview: {0} connects to session {1}", caller.Query["user"], (string)args[0]);
					return null;
				case "debuginfo":
					Server.Write("liveview: debug info of {0}: {1}", caller.Query["user"], args[0]?.ToJsonString());
					return null;
				case "leave":
					Server.Write("liveview: {0} leaves", caller.Query["user"]);
					return null;
			}
			throw new InvalidOperationException("liveViewHub has no method " + method + ".");
		}

		internal override void Disconnected(HubClient client)
		{
			lock (sessions)
				joined.Remove(client);
		}

		JsonArray Sessions(string user)
		{
			return new JsonArray(sessions.Where(session => string.IsNullOrEmpty(user) || string.Equals(session.Key, user, StringComparison.OrdinalIgnoreCase))
				.Select(session => (JsonNode)session.Value.DeepClone()).ToArray());
		}

		IEnumerable<HubClient> Devices(string user)
		{
			lock (sessions)
				return hubs.Clients.Where(client => client.Hubs.Contains(this) && (string.IsNullOrEmpty(user) || string.Equals(client.Query["user"], user, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(signedIn.GetValueOrDefault(client.Query["device"] ?? string.Empty), user, StringComparison.OrdinalIgnoreCase)
					|| joined.TryGetValue(client, out var session) && sessions.TryGetValue(user, out var own) && session == (string)own["SessionId"])).ToList();
		}
	}
}
