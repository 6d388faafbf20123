using MitaDex;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;
using Microsoft.AspNet.SignalR.Client.Hubs;

using System;
using System.ComponentModel;

using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// SignalR server info
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlRoot (ElementName="PreviewStatus", IsNullable=false, Namespace="")]
	[System.Diagnostics.DebuggerDisplay("SignalR v{Protocol} {Status} url:{HubUrl}")]
	[Preserve(AllMembers = true)]
	public class LiveViewServerInfo 
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LiveViewServerInfo"/> class.
		/// </summary>
		public LiveViewServerInfo ()
		{
			// Protocol 0 and the "Unknown" status mark server info that has not been filled in
			// yet. HubName stays null.
			Protocol = 0;
			Status = "Unknown";
			HubUrl = string.Empty;
			UserMessage = string.Empty;
		}

		/// <summary>
		/// Gets or sets the status.
		/// </summary>
		/// <value>The status.</value>
		public string Status { get; set; }

		/// <summary>
		/// Gets or sets the SignalR protocol.
		/// </summary>
		/// <value>The protocol.</value>
		public int Protocol { get; set; }

		/// <summary>
		/// Gets or sets the SignalR hub url.
		/// </summary>
		/// <value>The hub URL.</value>
		public string HubUrl { get; set; }

		/// <summary>
		/// Gets or sets the name of the signal r hub.
		/// </summary>
		/// <value>The name of the hub.</value>
		public string HubName { get; set; }

		/// <summary>
		/// Gets or sets the user message.
		/// </summary>
		/// <value>The user message.</value>
		public string UserMessage { get; set; }

		/// <summary>
		/// Gets or sets the available browsers.
		/// </summary>
		/// <value>The available browsers.</value>
		[System.Xml.Serialization.XmlArray]
		public WebSession[] AvailableBrowsers { get; set; }
	}

	[Serializable]
	[System.Xml.Serialization.XmlRoot (Namespace="")]
	[Preserve(AllMembers = true)]
	public class WebSession
	{
		public string SessionId { get; set; }
		public string FriendlyName { get; set; }
		public string DisplayName { get; set; }
	}

	/// <summary>
	/// LiveView session.
	/// </summary>
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("LiveViewSession({Id}) {Started:hh:MM:ss.fff} {Server}")]
	internal class LVSession : PropertyBag
	{
		/// <summary>
		/// The session string starts empty, so the first non-empty assignment counts as a new
		/// session.
		/// </summary>
		private string session = string.Empty;

		private int sessionCount;

		private string runstate = string.Empty;

		private string status = "created";

		/// <summary>
		/// Gets or sets the identifier of the LiveView session.
		/// </summary>
		/// <value>The identifier.</value>
		public Guid Id { get; set; }

		/// <summary>
		/// Gets or sets the connection identifier.
		/// </summary>
		/// <value>The connection identifier.</value>
		public string ConnectionId { get; set; }

		/// <summary>
		/// Gets or sets the start.
		/// </summary>
		/// <value>The start.</value>
		public DateTime Started { get; set; }

		/// <summary>
		/// Gets or sets the session id.
		/// </summary>
		/// <value>The session id.</value>
		public string SessionId
		{ 
			get
			{
				return session;
			}
			set
			{
				// Counting applies only in hosted mode and only when the value really changes,
				// comparing without regard to case.
				if (AppData.IsHosted && !string.Equals(this.session, value, StringComparison.InvariantCultureIgnoreCase))
				{
					if(string.IsNullOrEmpty(value))
					{
						// Once the session count is above five, clearing the session asks the host
						// to restart and starts the count again. Clears at lower counts change
						// nothing else.
						if(this.sessionCount > 5)
						{
							// Tell host to send restart command. We got rid of all our session-cookies, but the server doesn't know we have
							RemoteViewerBase.SendHostCommand("restart", PropertyBag.Empty, null, 250);
							this.sessionCount = 0;
						}
					}
					else
					{
						// Each change to a new non-empty session id adds one to the count.
						this.sessionCount += 1;
					}
				}

				this.session = value;
			}
		}

		/// <summary>
		/// Gets or sets the last active.
		/// </summary>
		/// <value>The last active.</value>
		public DateTime LastActive { get; set; }

		/// <summary>
		/// Gets or sets the broker.
		/// </summary>
		/// <value>The broker.</value>
		public string Broker { get; set; }

		/// <summary>
		/// Gets or sets the server.
		/// </summary>
		/// <value>The server.</value>
		public string Server { get; set; }

		public string RunState
		{
			get
			{
				return this.runstate;
			}
			set
			{
				// The live-view flag is updated and the change logged only when the state differs,
				// ignoring case and treating null as empty. The value is stored in every case.
				if (!runstate.OrEmpty().Equals(value.OrEmpty(), StringComparison.OrdinalIgnoreCase))
				{
					// The session is marked in-app only for the state "InApp". Any other state
					// clears the flag.
					AppData.InLiveviewSession = "InApp".Equals(value, StringComparison.OrdinalIgnoreCase);
					System.Log.Info("AppState: {0} -> {1}", runstate.OrWhenNullOrEmpty("empty"), value.OrWhenNullOrEmpty("empty"));
				}
				this.runstate = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the status.
		/// </summary>
		/// <value>The status.</value>
		internal string Status
		{
			get
			{
				return this.status;
			}
			set
			{
				if (value != this.status)
				{
					this.status = value;
				}
			}
		}

		internal LVSession()
		{
			// Each session gets a fresh id and a UTC start time when it is created.
			this.Id = Guid.NewGuid();
			this.Started = DateTime.UtcNow;
		}

		internal void Ping()
		{
			this.LastActive = DateTime.UtcNow;
		}
	}
}
