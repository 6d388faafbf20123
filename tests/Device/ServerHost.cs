using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Pelvedor;
using Pelvedor.DataModel;

namespace Tests
{
	// The app builder's server (stubs/AppServer) started in the tests' process on a free port, serving the test's app
	// definition from a folder of its own; Device makes a fresh device pointed at it through the app's settings, with
	// the server's version of the app installed.
	internal sealed class ServerHost : IDisposable
	{
		readonly StringWriter log = new StringWriter();

		internal ServerHost(AppDefinition app)
		{
			Folder = Directory.CreateTempSubdirectory("server-").FullName;
			Directory.CreateDirectory(Path.Combine(Folder, AppDefinition.DrawingNo));
			app.Data.WriteXml(Path.Combine(Folder, AppDefinition.DrawingNo, "dd.xml"), XmlWriteMode.WriteSchema);
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Server = new AppServer.Server(port, Folder, TextWriter.Synchronized(log));
			Server.Start();
			Base = "http://127.0.0.1:" + port;
		}

		internal AppServer.Server Server { get; }

		internal string Folder { get; }

		internal string Base { get; }

		/// <summary>What the server printed (the calls it answered, the codes it sent).</summary>
		internal string Log => log.ToString();

		/// <summary>The last verification code the server printed for the address.</summary>
		internal string Code(string email) => Regex.Match(Log, "verification code for " + Regex.Escape(email) + @": (\d+)", RegexOptions.RightToLeft).Groups[1].Value;

		/// <summary>A fresh device with the app, pointed at this server, its installed version the server's.</summary>
		internal Device Device(AppDefinition app, params string[] settings)
		{
			var device = new Device(app, Concat(new[] { "url=" + Server.Url, "system.usage=" + Base, "system.https.api.v1=" + Base + "/api/v1",
				"system.update=" + Base + "/updates", "system.image=" + Base + "/images", "system.documents=" + Base + "/documents",
				"system.liveservice=" + Base + "/liveservice", "system.liveview=" + Base + "/liveview" }, settings));
			var apps = Path.Combine(device.Files, "apps.dat");
			if (File.Exists(apps))
				File.WriteAllText(apps, File.ReadAllText(apps).Replace("</DrawingNo>", "</DrawingNo>\n    <DeploymentId>" + Server.Apps.ByDrawing(AppDefinition.DrawingNo).DeploymentId + "</DeploymentId>"));
			return device;
		}

		/// <summary>
		/// Points the app's own web service clients in this process at this server (the bundled app started, or started
		/// again, as the Device collection's tests start it) and registers this process's device there, as the start does.
		/// </summary>
		internal ApplicationInfo Connect()
		{
			var current = AppData.MitaDex?.DreamApp;
			if (Runtime.Instance == null)
				ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Main)));
			else if (current.DrawingNo != AppDefinition.DrawingNo || current.VisualRoot == null)
				Runtime.StartApplication(AppDefinition.DrawingNo, Android.App.Application.Context);
			for (var waited = 0; !Runtime.MainMenuLaunched && waited < 10000; waited += 50)
				Thread.Sleep(50);
			AppData.Services.IPelvedorService.Start(Server.Url);
			AppData.Services.IPelvedorUsageService.Start(Base + "/usagewebservice.asmx");
			AppData.MitaDex.ApiUrl = Base + "/api/v1";
			var app = AppData.Services.IApplicationService.CurrentApplication;
			app.ApplicationUser = Guid.Empty.ToString();
			var token = MitaDex.Global.DBGuid(MitaDex.Global.FirstField(AppData.Services.IPelvedorUsageService.RegisterDevice(), "Info", "userToken"));
			app.ApplicationUser = token.ToString();
			app.ApplicationUserInstance = new ApplicationUser { Id = token, Token = app.ApplicationUser };
			return app;
		}

		/// <summary>Registers an app user on this process's device and verifies it with the code the server printed: it is signed in then.</summary>
		internal Guid SignUp(string email, string name = "Ann Smit", string password = "secret1")
		{
			var accounts = AppData.Services.IApplicationUserAccountService;
			if (!accounts.SignUp(email, password, name, "0612345678", null) || !accounts.Verify(Code(email), null))
				throw new InvalidOperationException("Could not register " + email + ":\n" + Log);
			var user = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
			user.Update().Wait();
			return user.AccountId;
		}

		/// <summary>An account of the test's app on this server, as a user registered it: password secret1 (as the app sends
		/// it), verified, or waiting for the code 123456.</summary>
		internal AppServer.Account AddAccount(string email, bool verified = true)
		{
			var account = new AppServer.Account { AppId = AppDefinition.ApplicationId, Email = email, Name = "Ann Smit", PhoneNumber = "0612345678", Verified = verified,
				VerificationCode = verified ? null : "123456", Password = Convert.ToBase64String(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes("secret1YOUR_PASSWORD_SALT"))) };
			lock (Server.Store.Lock)
				Server.Store.Accounts.Add(account);
			return account;
		}

		/// <summary>The person who agrees at the provider's sign-in page (the folder's logins.xml, a row for each provider).</summary>
		internal void AddLogin(string provider, string email, string name = "Ann Smit")
		{
			var file = Path.Combine(Folder, "logins.xml");
			var set = new DataSet("Logins");
			if (File.Exists(file))
				set.ReadXml(file);
			else
			{
				set.Tables.Add("Logins");
				foreach (var column in new[] { "Provider", "Email", "Name" })
					set.Tables["Logins"].Columns.Add(column);
			}
			set.Tables["Logins"].Rows.Add(provider, email, name);
			set.WriteXml(file, XmlWriteMode.WriteSchema);
		}

		/// <summary>
		/// The host's commands that sign the user in on the device through the app's "Account" item (a UserLogin with its
		/// controls, which the test adds), back to the menu, and then the given commands.
		/// </summary>
		internal static string[] SignedIn(string email, params string[] then)
		{
			var commands = new System.Collections.Generic.List<string> { "click Account", "type DWTextField[0] " + email, "type DWTextField[1] secret1", "click Log in", "show Sign out", "back" };
			commands.AddRange(then);
			return commands.ToArray();
		}

		/// <summary>
		/// Updates a data source of the app (its data connectors' web calls), without the rows it cached on this process's
		/// device before, and waits until its rows pass the check.
		/// </summary>
		internal static System.Collections.Generic.List<CMSListContent> Load(IDataSource source, Func<System.Collections.Generic.List<CMSListContent>, bool> done)
		{
			var cached = source is WebcallDataSource call ? Path.Combine(AppData.Services.IApplicationService.CurrentApplication.CacheFolder, call.FileName) : null;
			if (File.Exists(cached))
				File.Delete(cached);
			source.Update(true);
			for (var waited = 0; waited < 10000; waited += 50, Thread.Sleep(50))
				if (source.DataObject is System.Collections.Generic.List<CMSListContent> rows && done(rows))
					return rows;
			throw new TimeoutException("The data source did not load the rows.");
		}

		static string[] Concat(string[] a, string[] b)
		{
			var all = new string[a.Length + b.Length];
			a.CopyTo(all, 0);
			b.CopyTo(all, a.Length);
			return all;
		}

		public void Dispose()
		{
			Server.Dispose();
			try
			{
				Directory.Delete(Folder, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
