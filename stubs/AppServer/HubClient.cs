// Part of the app builder's server stand-in (stubs/AppServer): one connection of a SignalR 2 client to the live hubs
// (Hubs): its id (also its connection token), the query that its requests carry (the live view's user), the hubs it
// named, and its server-sent events stream, on which the hubs' calls of the client's methods go out; when a write to
// the stream fails, the device is gone and the client is dropped as at its abort.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace AppServer
{
	internal sealed class HubClient
	{
		readonly object sync = new object();
		readonly List<string> waiting = new List<string>();
		readonly Action<HubClient> gone;
		HttpListenerResponse stream;
		long messageId;

		internal HubClient(string id, NameValueCollection query, IReadOnlyList<Hub> hubs, Action<HubClient> gone)
		{
			Id = id;
			Query = query;
			Hubs = hubs;
			this.gone = gone;
		}

		internal string Id { get; }

		internal NameValueCollection Query { get; }

		internal IReadOnlyList<Hub> Hubs { get; }

		/// <summary>Takes the client's event stream (connect, reconnect): it gets the init message and what waited for it.</summary>
		internal void Open(HttpListenerResponse response)
		{
			response.StatusCode = 200;
			response.ContentType = "text/event-stream";
			response.SendChunked = true;
			lock (sync)
			{
				Close();
				stream = response;
				Write("data: initialized\n\n");
				Write(Frame(new JsonObject { ["S"] = 1, ["M"] = new JsonArray() }));
				foreach (var message in waiting)
					Write(message);
				waiting.Clear();
			}
		}

		/// <summary>Calls the client's method of the hub with the arguments (the hub's Clients.X.method(args)).</summary>
		internal void Call(Hub hub, string method, params JsonNode[] args)
		{
			var invocation = new JsonObject { ["H"] = hub.Name, ["M"] = method, ["A"] = new JsonArray(args) };
			bool written = true;
			lock (sync)
			{
				var frame = Frame(new JsonObject { ["M"] = new JsonArray(invocation) });
				if (stream == null)
					waiting.Add(frame);
				else
					written = Write(frame);
			}
			if (!written)
				gone(this);
		}

		internal void Close()
		{
			lock (sync)
			{
				try
				{
					stream?.Close();
				}
				catch (Exception)
				{
				}
				stream = null;
			}
		}

		string Frame(JsonObject message)
		{
			message["C"] = "d-" + Id + "-" + (++messageId);
			return "data: " + message.ToJsonString() + "\n\n";
		}

		bool Write(string text)
		{
			if (stream == null)
				return true;
			try
			{
				var bytes = Encoding.UTF8.GetBytes(text);
				stream.OutputStream.Write(bytes, 0, bytes.Length);
				stream.OutputStream.Flush();
				return true;
			}
			catch (Exception)
			{
				stream = null;
				return false;
			}
		}
	}
}
