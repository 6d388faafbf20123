// Part of the app builder's server stand-in (stubs/AppServer): the sign-in through outside providers (Google, Facebook,
// LinkedIn, ...), which the app shows in a web view. No provider is asked: each route answers at once as the provider's
// page does once its user agreed, that user being the person of the folder's logins.xml (a DataSet with a table Logins:
// Provider, Email, Name) whose row names the provider first; with none, the provider's user is unknown.
//   GET <ApiUrl>/login/<provider>?applicationId=<app>&applicationUserId=<device's user token>
//        an app user's sign-in (OAuthLoginController): the app's account with the person's e-mail (a new one, verified by
//        the provider, when there is none) is signed in on the device and gets a new access token; a redirect to
//        login/result/<account id>, an empty id for an unknown user.
//   GET <ApiUrl>/login/result/<account id>
//        the page with the account's tokens as JSON ({ accessToken }), which the comments API asks for (AM-AccessToken).
//   GET account/externallogin?provider=<provider>&ismobile=true
//        the designer's sign-in (DesignerOAuthLoginActivity): a redirect to account/externallogin/done?userId=<id> of
//        the designer in designers.xml with the person's e-mail, else userId=unknownuser.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace AppServer
{
	internal sealed class ExternalLogin
	{
		readonly Server server;
		readonly Store store;

		internal ExternalLogin(Server server)
		{
			this.server = server;
			store = server.Store;
		}

		internal bool Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToList();
			if (request.HttpMethod != "GET")
				return false;
			int login = path.IndexOf("login");
			if (login >= 0 && path.Count > login + 1 && path[login + 1] == "result")
				Result(context.Response, path.Count > login + 2 ? path[login + 2] : string.Empty);
			else if (login >= 0 && path.Count == login + 2)
				SignIn(context, string.Join("/", path.Take(login + 1)), path[login + 1]);
			else if (path.Count == 2 && path[0] == "account" && path[1] == "externallogin")
				Designer(context);
			else if (path.Count == 3 && path[0] == "account" && path[1] == "externallogin" && path[2] == "done")
				Page(context.Response, 200, "Signed in.");
			else
				return false;
			return true;
		}

		/// <summary>The person who agrees at the provider's page: the first row of logins.xml that names the provider.</summary>
		DataRow Person(string provider)
		{
			var file = Path.Combine(server.Apps.Folder, "logins.xml");
			var data = new DataSet();
			if (File.Exists(file))
				data.ReadXml(file);
			return data.Tables.Contains("Logins")
				? data.Tables["Logins"].Rows.Cast<DataRow>().FirstOrDefault(r => string.Equals(r["Provider"] as string, provider, StringComparison.OrdinalIgnoreCase))
				: null;
		}

		void SignIn(HttpListenerContext context, string prefix, string provider)
		{
			var request = context.Request;
			var person = Person(provider);
			var appId = Call.ToGuid(request.QueryString["applicationId"]) ?? Guid.Empty;
			var token = Call.ToGuid(request.QueryString["applicationUserId"]) ?? Guid.Empty;
			string accountId = string.Empty;
			lock (store.Lock)
			{
				if (person != null && token != Guid.Empty && server.Apps.ById(appId) != null)
				{
					var device = store.Device(token);
					if (device == null)
						store.Devices[token] = device = new Device { Token = token, AppId = appId };
					var account = store.Account(appId, person["Email"] as string);
					if (account == null)
					{
						account = new Account { AppId = appId, Email = (person["Email"] as string).Trim(), Name = person["Name"] as string };
						store.Accounts.Add(account);
					}
					account.Verified = true;
					var accessToken = Guid.NewGuid().ToString("N");
					account.AccessTokens.Add(accessToken);
					device.Account = account;
					accountId = account.Id.ToString();
					server.Write("signed in with {0}: {1}", provider, account.Email);
				}
				else
					server.Write("sign-in with {0}: no user", provider);
			}
			Redirect(context.Response, request.Url.GetLeftPart(UriPartial.Authority) + "/" + prefix + "/result/" + accountId);
		}

		void Result(HttpListenerResponse response, string id)
		{
			var tokens = new JsonObject();
			lock (store.Lock)
			{
				var account = store.Accounts.FirstOrDefault(a => a.Id == Call.ToGuid(id));
				if (account != null && account.AccessTokens.Count > 0)
					tokens["accessToken"] = account.AccessTokens.Last();
			}
			Page(response, 200, tokens.ToJsonString());
		}

		void Designer(HttpListenerContext context)
		{
			var request = context.Request;
			var provider = request.QueryString["provider"];
			var person = Person(provider);
			var designer = person == null ? null : server.Apps.Designers.Rows.Cast<DataRow>().FirstOrDefault(r =>
				string.Equals(r["Email"] as string, person["Email"] as string, StringComparison.OrdinalIgnoreCase));
			var userId = designer != null ? Call.ToGuid(designer["Id"]).ToString() : "unknownuser";
			server.Write("designer signed in with {0}: {1}", provider, designer != null ? designer["Email"] : userId);
			Redirect(context.Response, request.Url.GetLeftPart(UriPartial.Authority) + "/account/externallogin/done?userId=" + userId);
		}

		static void Redirect(HttpListenerResponse response, string location)
		{
			response.Headers["Location"] = location;
			Page(response, 302, "Signing in...");
		}

		static void Page(HttpListenerResponse response, int status, string text)
		{
			Server.Send(response, status, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><head></head><body>" + text + "</body></html>"));
		}
	}
}
