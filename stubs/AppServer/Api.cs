// Part of the app builder's server stand-in (stubs/AppServer): the HTTP API under the app's ApiUrl, in JSON. The app
// names itself by its AM-AppKey (its Application item's ApiAppKey) and its user by AM-UserId (the account id), as
// headers, query or body fields:
//   GET  chat/users                          the app's users to chat with: [{ id, id1, name, fullname, email, phone }]
//   GET  attendees/                          the users marked as attendees, in the same form
//   POST attendees/attendee                  marks AM-UserId as an attendee
//   GET  comments/<provider>/<item>/<post>   the post's comments: [{ commentId, message, userId, user, created }]
//   POST comments/<provider>/<item>/<post>   adds AM-UserId's comment (message) with its AM-AccessToken (ExternalLogin); DELETE
//                                            (or DELETE comments/<provider>/<item>/<post>/<commentId>) removes one of its own
//   POST checkout/manual/<app id>/<checkout> places the order in the body (JSON): { id }
//   GET/POST author                          the user's favourites, as posted last
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AppServer
{
	internal sealed class Api
	{
		readonly Server server;
		readonly Store store;
		readonly HashSet<Guid> attendees = new HashSet<Guid>();
		readonly List<JsonObject> comments = new List<JsonObject>();
		readonly Dictionary<Guid, JsonNode> favourites = new Dictionary<Guid, JsonNode>();

		internal Api(Server server)
		{
			this.server = server;
			store = server.Store;
		}

		internal bool Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToList();
			int start = path.FindIndex(p => p is "chat" or "attendees" or "comments" or "checkout" or "author");
			if (start < 0)
				return false;
			path = path.Skip(start).ToList();
			string text;
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				text = reader.ReadToEnd();
			JsonNode body = null;
			try
			{
				body = text.Length > 0 ? JsonNode.Parse(text) : null;
			}
			catch (JsonException)
			{
				Answer(context.Response, 400, new JsonObject { ["message"] = "The body is not JSON." });
				return true;
			}
			string Param(string name) => request.Headers[name] ?? request.QueryString[name] ?? (body is JsonObject o && o.TryGetPropertyValue(name, out var v) && v != null ? v.ToString() : null);
			lock (store.Lock)
			{
				var user = store.Account(Call.ToGuid(Param("AM-UserId")));
				var (status, result) = Route(request.HttpMethod, path, Param, user, body);
				server.Write("api: {0} {1} {2}", request.HttpMethod, string.Join("/", path), status);
				Answer(context.Response, status, result);
			}
			return true;
		}

		(int, JsonNode) Route(string method, List<string> path, Func<string, string> param, Account user, JsonNode body)
		{
			var app = user != null ? server.Apps.ById(user.AppId) : AppByKey(param("AM-AppKey"));
			switch (path[0])
			{
				case "chat" when method == "GET" && app != null:
					return (200, Users(app.Id, a => true));
				case "attendees" when method == "GET" && path.Count == 1 && app != null:
					return (200, Users(app.Id, a => attendees.Contains(a.Id)));
				case "attendees" when method == "POST" && path.Count == 2:
					if (user == null)
						return (404, new JsonObject { ["message"] = "Unknown user." });
					attendees.Add(user.Id);
					return (200, new JsonObject { ["status"] = 0, ["id"] = user.Id.ToString() });
				case "comments" when path.Count == 4:
					return Comments(method, path[1], path[2], path[3], param, user);
				case "comments" when path.Count == 5 && method == "DELETE":
					return Comments(method, path[1], path[2], path[3], name => name == "commentId" ? path[4] : param(name), user);
				case "checkout" when method == "POST" && path.Count == 4 && path[1] == "manual":
					if (!(body is JsonObject order) || server.Apps.ById(Call.ToGuid(path[2]) ?? Guid.Empty) == null)
						return (400, new JsonObject { ["message"] = "No order for a known app." });
					var id = Guid.NewGuid();
					store.Saved.Add(new KeyValuePair<string, DataTable>("Order", Table("Order", id, path[2], path[3], order.ToJsonString())));
					server.Write("order {0} for app {1}: {2}", id, path[2], order.ToJsonString());
					return (200, new JsonObject { ["id"] = id.ToString(), ["status"] = 0 });
				case "author" when user != null:
					if (method == "POST")
						favourites[user.Id] = body?.DeepClone();
					return (200, favourites.TryGetValue(user.Id, out var saved) && saved != null ? saved.DeepClone() : new JsonArray());
			}
			return (404, new JsonObject { ["message"] = "Not found." });
		}

		(int, JsonNode) Comments(string method, string provider, string item, string post, Func<string, string> param, Account user)
		{
			var mine = comments.Where(c => (string)c["provider"] == provider && (string)c["item"] == item && (string)c["post"] == post);
			if (method == "POST" || method == "DELETE")
			{
				if (user == null || !user.AccessTokens.Contains(param("AM-AccessToken") ?? string.Empty))
					return (401, new JsonObject { ["message"] = "Sign in to comment." });
				if (method == "DELETE")
				{
					var comment = mine.FirstOrDefault(c => (string)c["commentId"] == param("commentId") && (string)c["userId"] == user.Id.ToString());
					if (comment == null)
						return (404, new JsonObject { ["message"] = "No such comment of yours." });
					comments.Remove(comment);
				}
				else if (string.IsNullOrWhiteSpace(param("message")))
					return (400, new JsonObject { ["message"] = "The comment is empty." });
				else
					comments.Add(new JsonObject { ["provider"] = provider, ["item"] = item, ["post"] = post, ["commentId"] = Guid.NewGuid().ToString(), ["message"] = param("message"),
						["userId"] = user.Id.ToString(), ["user"] = user.Name ?? user.Email, ["created"] = DateTime.UtcNow.ToString("o") });
			}
			return (200, new JsonArray(mine.Select(c => (JsonNode)new JsonObject { ["commentId"] = (string)c["commentId"], ["message"] = (string)c["message"],
				["userId"] = (string)c["userId"], ["user"] = (string)c["user"], ["created"] = (string)c["created"] }).ToArray()));
		}

		JsonArray Users(Guid appId, Func<Account, bool> which)
		{
			return new JsonArray(store.Accounts.Where(a => a.AppId == appId && a.Verified && which(a)).Select(a => (JsonNode)new JsonObject {
				["id"] = a.Id.ToString(), ["id1"] = a.Id.ToString(), ["name"] = a.Name ?? a.Email, ["fullname"] = a.Name ?? a.Email, ["email"] = a.Email, ["phone"] = a.PhoneNumber ?? string.Empty }).ToArray());
		}

		AppDefinition AppByKey(string key)
		{
			return string.IsNullOrEmpty(key) ? null : server.Apps.All.FirstOrDefault(a => a.Items("Application").Any(item => a.Property(item, "ApiAppKey") == key));
		}

		static DataTable Table(string name, Guid id, string app, string checkout, string json)
		{
			var table = new DataTable(name);
			table.Columns.Add("Id");
			table.Columns.Add("ApplicationId");
			table.Columns.Add("CheckoutApplicationId");
			table.Columns.Add("Order");
			table.Rows.Add(id.ToString(), app, checkout, json);
			return table;
		}

		static void Answer(HttpListenerResponse response, int status, JsonNode result)
		{
			Server.Send(response, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(result?.ToJsonString() ?? "null"));
		}
	}
}
