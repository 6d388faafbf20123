// Part of the app builder's server stand-in (stubs/AppServer): the mobile web service (mobilewebservice.asmx), which the
// app's PelvedorService calls: the designer's sign-in and list of apps, and the apps' structure and content updates,
// answered from the folder of app definitions.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AppServer
{
	internal sealed class MobileService
	{
		readonly Server server;
		readonly Dictionary<string, Func<Call, Reply>> methods;

		internal MobileService(Server server)
		{
			this.server = server;
			methods = new Dictionary<string, Func<Call, Reply>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "Login2", Login },
				{ "LoginWithUser", LoginWithUser },
				{ "GetApplications", GetApplications },
				{ "GetDesignerModel", call => new Reply() },
				{ "GetModifieds", GetModifieds },
				{ "GetApplicationStructureUpdates", call => new Reply(App(call).Part(false, call.ULong("timestamp"))) },
				{ "GetApplicationContentUpdates", call => new Reply(App(call).Part(true, call.ULong("timestamp"))) },
				{ "RequestApplicationUserAccountDeletion", RequestApplicationUserAccountDeletion },
			};
		}

		internal Reply Handle(Call call)
		{
			return methods.TryGetValue(call.Name ?? string.Empty, out var method) ? method(call) : null;
		}

		AppDefinition App(Call call)
		{
			var drawing = call.Text("applicationDrawingNumber");
			return server.Apps.ByDrawing(drawing) ?? throw new InvalidOperationException("No app with drawing number " + drawing + ".");
		}

		Reply GetModifieds(Call call)
		{
			var app = App(call);
			return new Reply().Row("Modifieds", "DrawingNo", app.DrawingNo, "StructureModified", app.Modified, "ContentModified", app.Modified);
		}

		/// <summary>A designer signs in with e-mail and password (designers.xml); an unknown one gets an empty UserId.</summary>
		Reply Login(Call call)
		{
			var designer = server.Apps.Designers.Rows.Cast<DataRow>().FirstOrDefault(r =>
				string.Equals(r["Email"] as string, call.Text("loginId"), StringComparison.OrdinalIgnoreCase) && (r["Password"] as string) == call.Text("loginToken"));
			return DesignerInfo(designer, call);
		}

		Reply LoginWithUser(Call call)
		{
			var designer = server.Apps.Designers.Rows.Cast<DataRow>().FirstOrDefault(r => Call.ToGuid(r["Id"]) == call.Guid("userId"));
			return DesignerInfo(designer, call);
		}

		Reply DesignerInfo(DataRow designer, Call call)
		{
			if (designer == null)
				return new Reply().Row("Info", "UserId", Guid.Empty, "FailureReason", 1);
			server.Hubs.LiveView.SignIn(designer["Email"] as string, designer["Name"] as string, call.Text("deviceCode"));
			return new Reply().Row("Info", "UserId", Call.ToGuid(designer["Id"]), "FailureReason", 0, "LiveViewEnabled", true, "LiveViewAutoConnect", true,
				"IsDemoUser", false, "IsPelvedorUser", true, "IsPelvedorSupporter", false);
		}

		/// <summary>The designer's apps (the drawing numbers in designers.xml that the folder holds), changed since the ticket.</summary>
		Reply GetApplications(Call call)
		{
			var designer = server.Apps.Designers.Rows.Cast<DataRow>().FirstOrDefault(r => Call.ToGuid(r["Id"]) == call.Guid("userId"))
				?? throw new InvalidOperationException("Unknown designer.");
			var drawings = ((designer.Table.Columns.Contains("Apps") ? designer["Apps"] as string : null) ?? string.Empty)
				.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			var apps = server.Apps.All.Where(a => drawings.Contains(a.DrawingNo, StringComparer.OrdinalIgnoreCase)).ToList();
			var since = call.ULong("modified");
			var rows = apps.Where(a => a.Modified > since).Select(a => new object[] {
				"Id", a.Id, "DrawingNo", a.DrawingNo, "Name", a.Name, "Description", a.Application?["Description"] as string ?? string.Empty,
				"Icon", a.Application != null && a.Application.Table.Columns.Contains("Icon") ? a.Application["Icon"] as string : null,
				"IsOwner", true, "IsDemo", false, "IsLive", false, "OwnerName", designer["Name"] as string ?? string.Empty,
				"ModifiedOn", new DateTime((long)a.Modified, DateTimeKind.Utc) });
			return new Reply().Row("Info", "AppCount", apps.Count, "TimeStamp", apps.Select(a => a.Modified).DefaultIfEmpty(since).Max())
				.Rows("Applications", rows.ToList(), "Id", "DrawingNo", "Name");
		}

		Reply RequestApplicationUserAccountDeletion(Call call)
		{
			var store = server.Store;
			lock (store.Lock)
			{
				var device = store.Device(call.Token);
				var account = store.Account(call.Guid("applicationUserAccountId"));
				if (account == null || device?.Account != account)
					return Reply.Result(1, "Only the signed-in user may delete the account.");
				store.Accounts.Remove(account);
				foreach (var other in store.Devices.Values.Where(d => d.Account == account))
					other.Account = null;
				server.Write("account deleted: {0}", account.Email);
				return Reply.Result(0, null);
			}
		}
	}
}
