// Part of the app builder's server stand-in (stubs/AppServer): a hub of the live hubs (Hubs), by the name that the
// client's CreateHubProxy gives: the methods that its clients invoke, and what it does when a client goes.
using System.Text.Json.Nodes;

namespace AppServer
{
	internal abstract class Hub
	{
		protected Hub(Server server, string name)
		{
			Server = server;
			Name = name;
		}

		internal Server Server { get; }

		internal string Name { get; }

		/// <summary>Runs the client's invocation of the hub's method; the result goes back to the client (null: none).</summary>
		internal abstract JsonNode Invoke(HubClient caller, string method, JsonArray args);

		internal virtual void Disconnected(HubClient client)
		{
		}
	}
}
