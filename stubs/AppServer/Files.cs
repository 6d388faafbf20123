// Part of the app builder's server stand-in (stubs/AppServer): the files that the app downloads. An app's update
// (<update url>/<app id>/<deployment id>/<version>/android): when the app's deployment is not the folder's, the whole
// definition with its Version row, in the app's data stream format, encrypted as the app's ApplicationDeploymentService
// reads it; else nothing. Images (<image url>/0/<image id>/<size>) and documents (<documents url>/?id=<document id>) are
// the files images/<id>.* and documents/<id>.* of the folder.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using MitaDex;

namespace AppServer
{
	internal sealed class Files
	{
		readonly Server server;

		internal Files(Server server)
		{
			this.server = server;
		}

		/// <summary>The base address of this server as the request names it.</summary>
		static string Base(HttpListenerRequest request) => request.Url.Scheme + "://" + request.Url.Authority;

		internal bool Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var parts = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (request.HttpMethod != "GET" || parts.Length == 0)
				return false;
			switch (parts[0].ToLowerInvariant())
			{
				case "updates" when parts.Length >= 3:
					Update(context.Response, Base(request), Call.ToGuid(parts[1]) ?? Guid.Empty, Call.ToGuid(parts[2]) ?? Guid.Empty);
					return true;
				case "images" when parts.Length >= 3:
					return File(context.Response, "images", parts[2]);
				case "documents":
					return File(context.Response, "documents", request.QueryString["id"] ?? (parts.Length > 1 ? parts[1] : string.Empty));
			}
			return false;
		}

		void Update(HttpListenerResponse response, string self, Guid appId, Guid deployment)
		{
			var app = server.Apps.ById(appId);
			if (app == null || app.DeploymentId == deployment)
			{
				if (app != null)
					server.Write("update: {0} up to date", app.DrawingNo);
				Server.Send(response, 200, "application/octet-stream", new byte[0]);
				return;
			}
			var update = app.Part(false, 0);
			foreach (DataTable content in app.Part(true, 0).Tables)
				if (!update.Tables.Contains(content.TableName))
					update.Tables.Add(content.Copy());
			new Reply(update).Row("Version", "Current", deployment, "Latest", app.DeploymentId, "LatestDeploymentDate", new DateTime((long)app.Modified, DateTimeKind.Utc),
				"IsFullUpdate", true, "UpdateRuntimeRequired", false, "UsageUrl", self, "ImageUrl", self + "/images", "UpdateUrl", self + "/updates",
				"PushMessageEnabled", app.Items("Messages").Length > 0, "UpdateCheckInterval", 18000, "ApplicationStatus", 0, "IsLogsEnabled", true, "IsAnalyticsEnabled", true);
			using (var plain = new MemoryStream())
			using (var encrypted = new MemoryStream())
			{
				DataStreamConverter.DataTableToStream(update, plain, true);
				plain.Position = 0;
				new CoffeeEncryption("<UPDATE_KEY_PREFIX>" + self).EncryptStream(plain, encrypted);
				server.Write("update: {0} deployment {1}", app.DrawingNo, app.DeploymentId);
				Server.Send(response, 200, "application/octet-stream", encrypted.ToArray());
			}
		}

		bool File(HttpListenerResponse response, string kind, string id)
		{
			var folder = Path.Combine(server.Apps.Folder, kind);
			var file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), id, StringComparison.OrdinalIgnoreCase)) : null;
			if (file == null)
				return false;
			var type = Path.GetExtension(file).ToLowerInvariant() switch { ".png" => "image/png", ".jpg" => "image/jpeg", ".pdf" => "application/pdf", ".zip" => "application/zip", _ => "application/octet-stream" };
			Server.Send(response, 200, type, System.IO.File.ReadAllBytes(file));
			return true;
		}
	}
}
