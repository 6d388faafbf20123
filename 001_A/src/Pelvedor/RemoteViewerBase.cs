using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.AspNet.SignalR.Client;
using MitaDex;
using Newtonsoft.Json.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// The live-view client: connects the device to the designers' browsers through the live-view
	/// hub (<see cref="MitaDexManager.LiveViewUrl"/>). Commands sent by a designer are run by the
	/// <see cref="MirrorMethodLibrary"/>. In hosted mode it also talks to the host (the guardian
	/// named in the simulator configuration) over http.
	/// </summary>
	internal class RemoteViewerBase
	{
		/// <summary>
		/// The states that <see cref="StateChanged"/> reports, as int.
		/// </summary>
		internal enum ConnectionState
		{
			Disconnected = 0,
			Initializing = 1,
			Connecting = 2,
			Connected = 3,
			DesignerPresent = 4,
		}

		/// <summary>
		/// The designers' browser sessions that the device can be connected to.
		/// </summary>
		internal class DesignerList
		{
			public List<WebSession> Items { get; } = new List<WebSession>();
		}

		private readonly object sync = new object();
		private readonly WebCommandHandler commands = new WebCommandHandler(typeof(MirrorMethodLibrary));
		private HubConnection connection;
		private IHubProxy hub;
		private LVSession session;

		/// <summary>
		/// Raised with the new <see cref="ConnectionState"/> (as int) on every change, also off the UI thread.
		/// </summary>
		internal event Action<int> StateChanged;

		internal ConnectionState State { get; private set; }

		internal DesignerList AvailableDesigners { get; } = new DesignerList();

		/// <summary>
		/// True from the start of a connection until it is stopped or lost.
		/// </summary>
		internal bool Connected
		{
			get { return State != ConnectionState.Disconnected; }
		}

		/// <summary>
		/// Connects to the live-view hub as the user; does nothing while a connection exists.
		/// </summary>
		internal void StartWithUser(AMUser user)
		{
			if (user == null)
				return;
			lock (sync)
			{
				if (connection != null)
					return;
				SetState(ConnectionState.Initializing);
			}
			Task.Run(() => Connect(user));
		}

		private void Connect(AMUser user)
		{
			try
			{
				string baseUrl = AppData.MitaDex.LiveViewUrl;
				LiveViewServerInfo info = GetServerInfo(baseUrl, user);
				string url = info.HubUrl.OrWhenNullOrEmpty(baseUrl);

				var query = new Dictionary<string, string>
				{
					{ "user", user.EmailAddress ?? string.Empty },
					{ "device", SystemInfo.DeviceID ?? string.Empty },
					{ "name", SystemInfo.DeviceDisplayName ?? string.Empty },
				};
				var newConnection = new HubConnection(url, query);
				IHubProxy newHub = newConnection.CreateHubProxy(info.HubName.OrWhenNullOrEmpty("liveViewHub"));
				newHub.On<JToken>("command", HandleCommand);
				newHub.On<WebSession[]>("designers", UpdateDesigners);
				newConnection.Closed += () => Lost(newConnection);
				newConnection.Error += error => Log.InfoWithCategory("LiveView", "Connection error: {0}", error.Message);

				lock (sync)
				{
					if (State == ConnectionState.Disconnected)
						return; // stopped while the server info was read
					connection = newConnection;
					hub = newHub;
					SetState(ConnectionState.Connecting);
				}

				newConnection.Start().Wait();
				session = new LVSession { ConnectionId = newConnection.ConnectionId, Server = url, Broker = info.HubName };
				Log.InfoWithCategory("LiveView", "Connected to {0} as {1}", url, user.EmailAddress);
				UpdateDesigners(info.AvailableBrowsers);
			}
			catch (Exception ex)
			{
				Log.Warning("LiveView: could not connect: {0}", ex.GetBaseException().Message);
				Stop(false);
			}
		}

		/// <summary>
		/// Reads the server's status (PreviewStatus xml) for the user; an empty info when the server gives none.
		/// </summary>
		private static LiveViewServerInfo GetServerInfo(string baseUrl, AMUser user)
		{
			try
			{
				using (var client = new WebClient())
				{
					string xml = client.DownloadString(baseUrl.TrimEnd('/') + "/status?user=" + Uri.EscapeDataString(user.EmailAddress ?? string.Empty));
					using (var reader = new StringReader(xml))
						return (LiveViewServerInfo)new XmlSerializer(typeof(LiveViewServerInfo)).Deserialize(reader);
				}
			}
			catch (Exception ex)
			{
				Log.InfoWithCategory("LiveView", "No server status: {0}", ex.Message);
				return new LiveViewServerInfo();
			}
		}

		private void HandleCommand(JToken json)
		{
			if (session != null)
				session.Ping();
			try
			{
				if (!commands.HandleCommand(json, null))
					Log.InfoWithCategory("LiveView", "Command not handled: {0}", json.ToString(Newtonsoft.Json.Formatting.None));
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
		}

		private void UpdateDesigners(WebSession[] designers)
		{
			lock (sync)
			{
				if (State == ConnectionState.Disconnected)
					return;
				AvailableDesigners.Items.Clear();
				AvailableDesigners.Items.AddRange(designers ?? new WebSession[0]);
				SetState(AvailableDesigners.Items.Count > 0 ? ConnectionState.DesignerPresent : ConnectionState.Connected);
			}
		}

		private void Lost(HubConnection closed)
		{
			lock (sync)
			{
				if (closed != connection)
					return;
			}
			Stop(false);
		}

		/// <summary>
		/// Ends the connection. With <paramref name="leave"/> the hub is first told that the device
		/// leaves, so the designers drop it; without, only the connection goes.
		/// </summary>
		internal void Stop(bool leave)
		{
			HubConnection old;
			IHubProxy oldHub;
			lock (sync)
			{
				old = connection;
				oldHub = hub;
				connection = null;
				hub = null;
				session = null;
				AvailableDesigners.Items.Clear();
				if (State == ConnectionState.Disconnected)
					return;
				SetState(ConnectionState.Disconnected);
			}
			if (old == null)
				return;
			try
			{
				if (leave && old.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Connected)
					oldHub.Invoke("leave").Wait(2000);
				old.Stop();
			}
			catch (Exception ex)
			{
				Log.InfoWithCategory("LiveView", "Stop: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Sets the app's run state ("InApp" while an app runs, else "AppList") and hands it to the host.
		/// </summary>
		internal void RefreshGuardian()
		{
			var app = AppData.MitaDex == null ? null : AppData.MitaDex.DreamApp;
			bool inApp = app != null && app != ApplicationInfo.Empty;
			var current = session ?? new LVSession();
			current.RunState = inApp ? "InApp" : "AppList";
			SendHostCommand("runstate", new PropertyBag().Add("state", current.RunState).Add("app", inApp ? app.DrawingNo : string.Empty));
		}

		/// <summary>
		/// Connects the device to one designer's browser session, when several are open.
		/// </summary>
		internal void ConnectToDesigner(WebSession designer)
		{
			IHubProxy current = hub;
			if (current == null || designer == null || State == ConnectionState.Disconnected)
				return;
			if (session != null)
				session.SessionId = designer.SessionId;
			current.Invoke("connect", designer.SessionId).ContinueWith(t => Log.InfoWithCategory("LiveView", "connect not sent: {0}", t.Exception.GetBaseException().Message), TaskContinuationOptions.OnlyOnFaulted);
		}

		/// <summary>
		/// Sends the device's debug info (json) to the designers.
		/// </summary>
		internal void SendDebugInfo(string info)
		{
			IHubProxy current = hub;
			if (current == null || State == ConnectionState.Disconnected)
				return;
			current.Invoke("debugInfo", info).ContinueWith(t => Log.InfoWithCategory("LiveView", "debugInfo not sent: {0}", t.Exception.GetBaseException().Message), TaskContinuationOptions.OnlyOnFaulted);
		}

		private void SetState(ConnectionState state)
		{
			if (State == state)
				return;
			Log.TraceWithCategory("LiveView", "State {0} -> {1}", State, state);
			State = state;
			var handler = StateChanged;
			if (handler != null)
				handler((int)state);
		}

		#region Host (guardian)
		private static string GuardianUrl
		{
			get
			{
				if (!AppData.IsHosted)
					return null;
				string url = RuntimeBase.Base.SimulatorConfiguration["guardian"];
				return string.IsNullOrEmpty(url) ? null : url.TrimEnd('/');
			}
		}

		private static string HostUrl(string guardian, string command, PropertyBag args)
		{
			return guardian + "/" + command + "?" + string.Join("&", args.Select(kvp => Uri.EscapeDataString(kvp.Key) + "=" + Uri.EscapeDataString(kvp.Value ?? string.Empty)));
		}

		/// <summary>
		/// Sends a command (restart, log, debug, mouse, keyboard, runstate ...) to the host that runs
		/// this device, after <paramref name="delay"/> ms; the host's answer goes to <paramref name="reply"/>.
		/// Outside hosted mode there is no host and nothing is sent.
		/// </summary>
		internal static void SendHostCommand(string command, PropertyBag args, Action<string> reply = null, int delay = 0)
		{
			string guardian = GuardianUrl;
			if (guardian == null)
			{
				Log.TraceWithCategory("LiveView", "Host command {0} dropped: not hosted", command);
				return;
			}
			string url = HostUrl(guardian, command, args ?? PropertyBag.Empty);
			Task.Run(async () =>
			{
				try
				{
					if (delay > 0)
						await Task.Delay(delay);
					string answer;
					using (var client = new WebClient())
						answer = await client.DownloadStringTaskAsync(url);
					if (reply != null)
						reply(answer);
				}
				catch (Exception ex)
				{
					Log.InfoWithCategory("LiveView", "Host command {0} failed: {1}", command, ex.Message);
				}
			});
		}

		/// <summary>
		/// The host's picture of this device's screen, compressed; empty when it has none.
		/// </summary>
		internal static byte[] GetHostScreen(int width, int height, int quality)
		{
			string guardian = GuardianUrl;
			if (guardian == null)
				return MirrorMethodLibrary.NoImage;
			try
			{
				using (var client = new WebClient())
					return client.DownloadData(HostUrl(guardian, "screen", new PropertyBag().Add("w", width).Add("h", height).Add("q", quality)));
			}
			catch (Exception ex)
			{
				Log.InfoWithCategory("LiveView", "Host screen failed: {0}", ex.Message);
				return MirrorMethodLibrary.NoImage;
			}
		}

		/// <summary>
		/// The host's log; empty when not hosted or the host does not answer.
		/// </summary>
		internal static string GetGuardianLog()
		{
			string guardian = GuardianUrl;
			if (guardian == null)
				return string.Empty;
			try
			{
				using (var client = new WebClient())
					return client.DownloadString(guardian + "/log");
			}
			catch (Exception ex)
			{
				Log.InfoWithCategory("LiveView", "Guardian log failed: {0}", ex.Message);
				return string.Empty;
			}
		}
		#endregion
	}
}
