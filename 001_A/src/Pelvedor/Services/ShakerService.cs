/*
 * Sends a "shake" to a web endpoint and turns the reply into a match with another device, driving
 * toasts, an invitations screen and an attendee detail view. Prepare gathers LinkedIn values from
 * the attendees block, Configure fills Self from them, and Startup builds the endpoint URL and
 * hooks SendShake to DWShaker.Shared.Shaken. SendShake sends a GET whose timestamp is corrected by
 * the server clock offset. Its completion handler updates that offset through UpdateServerOffset
 * and reduces the returned candidates to one in ShakeResult. The Pending flag blocks overlapping
 * shakes until an error, a confirmation, an empty result, DisplayClosed or the 10-second check in
 * SendShake clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Locations;
using Android.Provider;
using Android.Telephony;
using Android.Widget;

using Pelvedor;

using static Pelvedor.AppData;
using MitaDex;

using static Pelvedor.Environment;

using Pelvedor.IoC;

#pragma warning disable 0618
namespace Pelvedor.Services
{
	[Foundation.Preserve(AllMembers = true)]
	[IoC.ServiceRegistration(typeof(IShakerService), RegistrationType.Singleton, null)]
	internal class ShakerService
	  : IShakerService, ISupportsApplicationItem
	{
		/// <summary>
		/// Set when the invitations screen is launched and cleared only by DisplayClosed, so a
		/// second screen is not started while one is open.
		/// </summary>
		internal bool displayOpen = false;
		/// <summary>
		/// Keeps the introduction screen to one showing until CloseIntroduction resets it.
		/// </summary>
		bool introOnScreen = false;

		/// <summary>
		/// Row layout for the invitations list, used when the application item has no
		/// "ShakeRequest" value.
		/// </summary>
		internal const string ItemTemplate = @"<container direction=""H"" padding=""10""><image width=""64"" height=""64"" data-field=""ImageId"" padding=""5"" gravity=""center"" /><label data-field=""Name"" fontSize=""24"" padding=""5"" gravity=""center"" /><image width=""13"" height=""13"" name=""checkbox"" padding=""0,0,0,5"" gravity=""center"" /></container>";
		/// <summary>
		/// Candidates of the current shake: cleared by SendShake before each request and cut to the
		/// single closest entry by ShakeResult.
		/// </summary>
		private List<ShakeInfo> PendingInvitations = new List<ShakeInfo>();
		/// <summary>
		/// Estimated server clock minus local clock, added to local UTC when stamping Self; it
		/// comes from the exchange with the lowest measured roundtrip.
		/// </summary>
		private TimeSpan synchOffset = TimeSpan.Zero;
		/// <summary>
		/// Starts at int.MaxValue, so the first parsed server time is always accepted as the
		/// offset.
		/// </summary>
		private int roundtrip = int.MaxValue;
		public ShakeInfo Self = new ShakeInfo();

		string _url;
		private string HubUrl;
		private DateTime LastPending;
		private static readonly int PROTOCOL = 1;
		/// <summary>
		/// Milliseconds plus %K zone designator; the same format writes the outgoing timestamp and
		/// parses the server time.
		/// </summary>
		private static readonly string TSFORMAT = "yyyy'-'MM'-'ddTHH':'mm':'ss.fff%K";

		private double TriggerValue { get; set; }
		/// <summary>
		/// True only when a non-empty LinkedIn id was loaded; without it SendShake shows the
		/// introduction instead of sending.
		/// </summary>
		public bool Allowed { get; set; }
		public bool Pending { get; set; }
		public ApplicationItem ApplicationItem { get; set; }

		#region events
		public event System.Action ShakeSent;
		public event System.Action ShakeCompleted;
		public event System.Action<IEnumerable<ShakeInfo>> ShakeReceived;
		public event System.Action<ShakeInfo> ShakeConfirmed;
		#endregion

		#region public methods
		/// <summary>
		/// The lock covers only the getter; callers get the live list itself, not a copy.
		/// </summary>
		public List<ShakeInfo> Invitations { get { lock (PendingInvitations) { return PendingInvitations; } } }

		/// <summary>
		/// Injects a fake candidate with Self's timestamp, so its time distance in ShakeResult is
		/// zero. A null deviceid gets a fresh GUID and so is never a duplicate. An entry added
		/// after SendShake clears the list, but before the reply arrives, is merged into the
		/// result.
		/// </summary>
		public void AddTestShake(string name, string photo, string deviceid)
		{
			lock (PendingInvitations)
			{
				var shake = new ShakeInfo
							    {
							    	Timestamp = Self.Timestamp,
							    	Received = DateTime.UtcNow,
							    	Name = name,
							    	PhotoId = photo,
							    	DeviceId = deviceid ?? Guid.NewGuid().ToString(),
							    	Payload = "lid=TEST_MEMBER_ID&dummy=" + (name ?? string.Empty)
							    };

				if (PendingInvitations.FirstOrDefault(item => item.DeviceId == shake.DeviceId) == null)
				{
					PendingInvitations.Add(shake);
				}
			}
		}

		/// <summary>
		/// Configure must run before Startup, because Startup connects with the HubUrl that
		/// Configure sets.
		/// </summary>
		public void Prepare(ApplicationItem widget)
		{
			ApplicationItem = widget;
			var settings = new PropertyBag().Add("shaker.url", widget["url"]);

			var applicationSettings = ServiceLocator.Default.Resolve<IApplicationSettingsService>(AppData.MitaDex.DreamApp.Id);
			// First item whose WidgetId matches the Attendees widget name, ignoring case.
			var attendees = AppData.MitaDex.DreamApp.Items .Where(item => string.Equals(item.WidgetId, Environment.Widgets.Attendees.ToString(), StringComparison.OrdinalIgnoreCase)) .FirstOrDefault();
			if (attendees != null)
			{
				settings.Add("name", applicationSettings.LoadValue("LinkedInUserName", null, attendees));
				settings.Add("photo", applicationSettings.LoadValue("LinkedInUserProfileImageUrl", null, attendees));
				settings.Add("id", applicationSettings.LoadValue("LinkedInUserId", null, attendees));
				Log.Info("[Shake] LinkedIn: {0}/{1}/{2}", settings["name"], settings["id"], settings["photo"]);
			}
			Allowed = !string.IsNullOrEmpty(settings["id"]);

			Configure(settings);
			Startup();
		}

		/// <summary>
		/// A non-empty "shaker.url" replaces the default live service URL. Self gets this device's
		/// id, a name ("" when null) and a photo (the empty-GUID string when null).
		/// </summary>
		public void Configure(PropertyBag settings)
		{
			HubUrl = AppData.MitaDex.LiveServiceUrl;
			if (!string.IsNullOrEmpty(settings["shaker.url"]))
				HubUrl = settings["shaker.url"];

			// Payload is a "lid=<id>" query-style string; the ShakeConfirmed handler in WireEvents
			// reads "lid" back from the partner's payload.
			Self.Payload = new PropertyBag().Add("lid", settings["id"]).ToCsv("&", "=");
			Self.DeviceId = SystemInfo.DeviceID;
			Self.Name = settings["name"] ?? string.Empty;
			Self.PhotoId = settings["photo"] ?? Guid.Empty.ToString();
			Self.Lat = Self.Lng = Self.GeoOffset;
		}

		/// <summary>
		/// Removing before adding leaves SendShake subscribed once, even when Startup runs
		/// repeatedly.
		/// </summary>
		public void Startup()
		{
			StartConnection(HubUrl ?? AppData.MitaDex.LiveServiceUrl);
			DWShaker.Shared.Shaken -= SendShake;
			DWShaker.Shared.Shaken += SendShake;
			WireEvents();
		}

		/// <summary>
		/// Builds _url from the parsed host with one trailing slash or backslash removed, then
		/// appends "/api/shake/". SendShake puts "shake?..." after it. If nothing parses and _url
		/// is still empty, it logs and returns.
		/// </summary>
		void StartConnection(string url)
		{
			Pending = false;

			try
			{
				string host = null;
				if (Validation.TryParseUrl(url, out host, false, true))
				{
					if (host.EndsWith("/") || host.EndsWith("\\"))
						host = host.Remove(host.Length - 1, 1);
					_url = host;
				}

				if (string.IsNullOrEmpty(_url))
				{
					Log.Warning("[Shaker] Cannot connect to {0}. Aborting", _url);
					return;
				} 
				_url += "/api/shake/";
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
		}

		/// <summary>
		/// Detaches from the shaker and unwires handlers; Pending and the invitations list are left
		/// as they are.
		/// </summary>
		public void Shutdown()
		{
			Log.InfoWithCategory("UI", "[Shake] Shutting down.");
			AndroidExtensions.UnwireEvents(this, "");
			DWShaker.Shared.Shaken -= SendShake;
		}

		public void SendShake()
		{
			if (!Allowed)
			{
				Log.Info("[Shake] NOT Sending shake (not allowed).");
				UIManager.Execute(ShowIntroduction);
				return;
			}

			if (Pending)
			{
				// Example: LastPending at 12:00:00 and now 12:00:11 is older than now minus 10 s,
				// so the stale pending state is dropped and the shake goes out.
				if (LastPending < DateTime.UtcNow.AddSeconds(-10)) // Shake not sent after 10 seconds?
				{
					Log.Info ("[Shake] Last pending was more than 10 seconds ago. Continue anyway. This SHOULD not happen!");
					Pending = false;
				}
				else
				{
					Log.Info("[Shake] NOT Sending shake (shake pending).");
					return;
				}
			}
			Pending = true;
			LastPending = DateTime.UtcNow;

			try
			{
				if (ShakeSent != null)
					ShakeSent();
			}
			catch (Exception ex) { Log.Warning(ex); }

			// Stamping on the estimated server clock lets timestamps from different devices be
			// compared in ShakeResult.
			Self.Timestamp = DateTime.UtcNow.Add(synchOffset);
			Self.Roundtrip = roundtrip;
			// Without a location service, Lat, Lng and GeoOffset keep their earlier values.
			var ls = ServiceLocator.Default.Resolve<IUserLocationService>();
			if(ls != null)
			{
				Self.Lat = ls.MyLocation.Latitude;
				Self.Lng = ls.MyLocation.Longitude;
				Self.GeoOffset = ls.MyLocation.Radius;
			}

			// Reset invitations
			PendingInvitations.Clear();

			// Captured before the request so UpdateServerOffset can measure the roundtrip from it.
			var sent = DateTime.UtcNow;

			using (AMWebClient client = new AMWebClient
			                            	{
			                            		BaseAddress = _url
			                            	})
			{
				var param = new Dictionary<string, object>
				            	{
				            		{ "lat", Self.Lat },
				            		{ "lng", Self.Lng },
				            		{ "geo", Self.GeoOffset },
				            		{ "name", Self.Name },
				            		{ "photoUrl", Self.PhotoId },
				            		{ "deviceId", Self.DeviceId },
				            		{ "timestamp", Self.Timestamp.ToString(TSFORMAT) },
				            		{ "roundtrip", Self.Roundtrip },
				            		{ "propertyBag", Self.Payload },
				            		{ "protocol", PROTOCOL }
				            	};
				// Each value is URL-encoded and its underscores are sent as %5f. Encoded values
				// therefore hold no literal '_', the character that separates fields in the reply.
				var args = string.Join("&", param.Select(kvp => String.Format("{0}={1}", kvp.Key, System.Web.HttpUtility.UrlEncode(kvp.Value.ToString()).Replace("_", "%5f"))));
				Log.Info("Send:\n{0}shake?{1}", client.BaseAddress, args);
				Pending = true;
				// On error, Pending is cleared and ShakeCompleted is raised. On success the reply
				// is trimmed of quotes and whitespace and split at its first ';': the server time,
				// then the candidate records. Example: "T;r1;r2" gives "T" and "r1;r2".
				client.DownloadStringCompleted += (sender, e) =>
				                           	{
				                           		if (e.Error != null)
				                           		{
													Log.Warning(e.Error);
													Pending = false;
				                           			CompleteShake();
													return;
				                           		}

				                           		Log.Info("[Shake] [{0}]", e.Result);
				                           		var value = e.Result.Trim(new char[] { '"', '\'', '\t', '\n', '\r' });
				                           		var index = value.IndexOf(';');
				                           		// Needs a non-empty time part. If the reply has no
				                           		// ';' after its first character, neither handler
				                           		// runs, and Pending stays set until the 10-second
				                           		// check releases it.
				                           		if (index > 0)
				                           		{
				                           			UpdateServerOffset(sent, value.Substring(0, index));
				                           			ShakeResult(value.Substring(index + 1));
				                           		}
				                           	};
				try
				{
					client.DownloadStringAsync(new Uri(string.Format("{0}shake?{1}", client.BaseAddress, args)));
				}
				catch (Exception ex)
				{
					Log.Error(ex);
					Pending = false;
				}
			}
		}

		void CompleteShake()
		{
			try
			{
				if (ShakeCompleted != null)
					ShakeCompleted();
			}
			catch (Exception ex)
			{
				Log.Warning(ex);
			}
		}

		/// <summary>
		/// The roundtrip in whole milliseconds runs from the send time to now. The server value is
		/// parsed as given, then again with quotes and whitespace trimmed. If neither parse
		/// succeeds, the stored offset is kept.
		/// </summary>
		void UpdateServerOffset(DateTime synchSent, string value)
		{
			// This local shadows the field; the field is reached as this.roundtrip below.
			var roundtrip = (int)((DateTime.UtcNow.Ticks - synchSent.Ticks) / TimeSpan.TicksPerMillisecond);
			DateTime svrtsargs;
			if (!DateTime.TryParseExact(value, TSFORMAT, null, System.Globalization.DateTimeStyles.None, out svrtsargs) &&
			    !DateTime.TryParseExact(value.Trim(new char[] { '"', '\'', '\t', '\n', '\r' }), TSFORMAT, null, System.Globalization.DateTimeStyles.None, out svrtsargs))
			{
				Log.Info("No valid time");
				return;
			}

			// Convert server timestamp to send time in UTC timezone
			var svrutcts = svrtsargs.ToUniversalTime();
			// The offset is the server stamp minus the local send time, minus half the roundtrip.
			// For example, a request sent at 12:00:00.000 that gets the stamp 12:00:05.300 back
			// after 400 ms gives an offset of 5.3 s - 0.2 s = 5.1 s.
			var offset = (svrutcts - synchSent).Subtract(new TimeSpan(0, 0, 0, 0, roundtrip / 2));
			// Use the lowest roundtrip measured.
			if (roundtrip < this.roundtrip)
			{
				// A slower later exchange changes nothing: a stored 300 ms beats a new 500 ms, so
				// the older offset stays.
				synchOffset = offset;
				this.roundtrip = roundtrip;
			}
		}

		/// <summary>
		/// Records are split on ';' and fields on '_'. A record needs at least nine fields; shorter
		/// ones are skipped. Fields from the tenth on are joined back with '_' as the payload, so
		/// "d_n_p_1_2_3_i_t_5_lid=7" gives the payload "lid=7".
		/// </summary>
		void ShakeResult(string value)
		{
			var candidates = new List<ShakeInfo>();
			Array.ForEach((value ?? string.Empty).Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries), part =>
			                                                                                                       	{
			                                                                                                       		var fields = part.Split("_".ToCharArray());
			                                                                                                       		if (fields.Length > 8)
			                                                                                                       		{
			                                                                                                       			// Older shakers exclude payload
																														candidates.Add(new ShakeInfo
			                                                                                                       			                           	{
			                                                                                                       			                           		DeviceId = fields[0].DBString(),
			                                                                                                       			                           		Name = fields[1].DBString().OrWhenNullOrEmpty(L.S["(Empty)"]),
			                                                                                                       			                           		PhotoId = System.Web.HttpUtility.UrlDecode(fields[2].DBString()),
			                                                                                                       			                           		Lat = fields[3].DBDouble(),
			                                                                                                       			                           		Lng = fields[4].DBDouble(),
			                                                                                                       			                           		GeoOffset = fields[5].DBDouble(),
			                                                                                                       			                           		Id = fields[6].DBString(),
			                                                                                                       			                           		Timestamp = fields[7].DBDateTime(),
			                                                                                                       			                           		Roundtrip = fields[8].DBInt(),
			                                                                                                       			                           		Received = DateTime.UtcNow,
			                                                                                                       			                           		Payload = fields.Length > 9 ? string.Join("_", fields.Skip(9).ToArray()).DBString() : string.Empty
			                                                                                                       			                           	});
			                                                                                                       		}
			                                                                                                       	});

			// Drops records carrying this device's own id.
			var shakers = candidates.Where(shaker => shaker.DeviceId != Self.DeviceId).ToList(); // Exclude shakers with my id!

			lock (PendingInvitations)
			{
				// Earlier entries such as test shakes join the new ones. Where DeviceIds collide,
				// the entry already in the list is kept and the new one is skipped.
				shakers.AddRange(PendingInvitations); // Add shakers already added

				foreach (var shake in shakers) // Add new shakers
				{
					if (PendingInvitations.FirstOrDefault(item => item.DeviceId == shake.DeviceId) == null)
					{
						PendingInvitations.Add(shake);
					}
				}
			}

			// Determine closest
			var closest = PendingInvitations.OrderBy(other => Math.Abs((other.Timestamp - Self.Timestamp).TotalMilliseconds)).FirstOrDefault();

			// Keeps at most one entry, the one nearest in time. Example: candidates at +120 ms and
			// -40 ms from Self leave the -40 ms one.
			PendingInvitations.Clear();

			if (closest != null)
				PendingInvitations.Add(closest);

			// Handlers receive the live list, which holds zero or one entry.
			HandleRequests(PendingInvitations);
		}

		void HandleRequests(IEnumerable<ShakeInfo> others)
		{
			// With no subscribers the result is dropped, and Pending is not cleared here.
			if (ShakeReceived == null) return;

			try { ShakeReceived(others); }
			catch (Exception ex)
			{
				Log.Warning(ex);
			}
		}

		/// <summary>
		/// Confirmation happens only locally: no request is sent, and the partner is marked and
		/// ShakeConfirmed raised at once.
		/// </summary>
		public void ConfirmShake(ShakeInfo other)
		{
			Log.Info("[Shake] Confirming: {0}({1})<->{2}({3})", Self.Name, Self.DeviceId, other.Name, other.DeviceId);
			try
			{
				ShakeConfirmCompleted(other, true);
			}
			catch (Exception ex)
			{
				Log.Warning(ex);
				Pending = false;
			}
		}
		#endregion

		void ShakeConfirmCompleted(ShakeInfo other, bool confirmed)
		{
			Pending = false;
			Log.Info("[Shake] {4}Confirmed: {0}({1})<->{2}({3})", Self.Name, Self.DeviceId, other.Name, other.DeviceId, confirmed ? string.Empty : "NOT ");
			if (confirmed)
			{
				// If the partner is not in the list, this dereference throws. ConfirmShake's catch
				// logs it, and ShakeConfirmed is not raised.
				PendingInvitations.FirstOrDefault(item => item.DeviceId == other.DeviceId).Confirmed = true;

				if (ShakeConfirmed == null) return;
				try { ShakeConfirmed(other); }
				catch (Exception ex)
				{
					Log.Warning(ex);
				}
			}
		}

		/// <summary>
		/// Only fills a missing name, plus a photo when one is stored. It resolves the settings
		/// service without an application id, unlike Prepare, and any exception is swallowed.
		/// </summary>
		void UpdateSelfInfo()
		{
			if (Self == null || !string.IsNullOrEmpty(Self.Name))
				return;

			try
			{
				var attendees = AppData.MitaDex.DreamApp.Items.Where(item => string.Equals(item.WidgetId, Environment.Widgets.Attendees.ToString(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
				if (attendees == null)
					return;

				string name = null;
				string photoUrl = null;
				var applicationSettings = ServiceLocator.Default.Resolve<IApplicationSettingsService>();
				if (applicationSettings != null)
				{
					name = (string)applicationSettings.LoadValue("LinkedInUserName", null, attendees);
					photoUrl = (string)applicationSettings.LoadValue("LinkedInUserProfileImageUrl", null, attendees);
				}
				if (!string.IsNullOrEmpty(name)) Self.Name = name;
				if (!string.IsNullOrEmpty(photoUrl))
					Self.PhotoId = photoUrl;
			}
			catch { }
		}

		#region others
		/// <summary>
		/// An empty result releases Pending at once, because no screen will be opened whose closing
		/// would clear it.
		/// </summary>
		void InvitationsReceived(IEnumerable<ShakeInfo> others)
		{
			// No invitations, don't show the dialog.
			if (others.Count() < 1)
			{
				Pending = false;
				return;
			}
			StartInvitationsScreen();
		}

		/// <summary>
		/// Finds the non-client-only item with the attendee-detail widget id. For a non-empty id,
		/// it sets the shake target on that item and on each child with the same widget id before
		/// displaying it. A null id displays the item without a target.
		/// </summary>
		void OpenAttendee(string id)
		{
			var attendeeDetail = AppData.MitaDex.DreamApp.Items.FirstOrDefault(
				item => string.Equals(item.WidgetId, "40EF0DE4-5B84-481B-9C6F-06E7D37943BE", StringComparison.OrdinalIgnoreCase)
					&& !item.IsClientOnly);

			if (attendeeDetail == null)
			{
				Log.Warning("Can't show the details about this attendee because the attendee building block could not be found.");
				return;
			}

			AppData.MitaDex.StartTask((progress, state) => { }, null, null, 1, 0);

			if (!string.IsNullOrEmpty(id))
			{
				attendeeDetail["ShakeTargetId"] = id;
				attendeeDetail["ShakeTargetField"] = "id1";

				// The always-true predicate makes All visit every matching child.
				attendeeDetail.GetChildren(false).Where(child => string.Equals(child.WidgetId, "40EF0DE4-5B84-481B-9C6F-06E7D37943BE", StringComparison.OrdinalIgnoreCase))
					.All(child =>
					{
						child["ShakeTargetId"] = id;
						child["ShakeTargetField"] = "id1";
						return true;
					});
			}

			UIManager.Display(attendeeDetail, true, true);
		}

		/// <summary>
		/// Finds the known attendee whose "id1" matches the id, ignoring case, and tags it as
		/// Shaken.
		/// </summary>
		void MarkAttendeeAsMet(string id, List<CMSListContent> knownAttendees)
		{
			if (knownAttendees != null)
			{
				var attendee = knownAttendees.FirstOrDefault(item => string.Equals(MitaDex.Global.DBString(item.GetValue("id1")), id, StringComparison.OrdinalIgnoreCase));
				if (attendee != null)
					DataTagManager.MarkAs(attendee, DataTagManager.Types.Shaken);
			}
		}
		#endregion

		#region Display events
		void WireEvents()
		{
			AndroidExtensions.UnwireEvents(this, "");
			// Refreshes Self's name and photo before the toast appears, so the outgoing request
			// carries them.
			ShakeSent += () =>
			{
				UpdateSelfInfo();
				UIManager.Execute(DisplayMessage);
			};

			ShakeCompleted += () => UIManager.Execute(HideMessage);

			ShakeReceived += InvitationsReceived;

			ShakeConfirmed += (other) => UIManager.Execute(() =>
			{
				// Reads the "lid" key that Configure writes into each device's payload.
				string id = PropertyBag.From(other.Payload, "&", "=")["lid"];
				OpenAttendee(id);
			});

		}

		/// <summary>
		/// Re-reads the LinkedIn id. If one now exists, Prepare runs on the shaker item resolved
		/// through the service locator. Otherwise it shows the introduction when the item has text,
		/// or opens the attendee view.
		/// </summary>
		void ShowIntroduction()
		{
			var applicationSettings = ServiceLocator.Default.Resolve<IApplicationSettingsService>(AppData.MitaDex.DreamApp.Id);
			var attendees = AppData.MitaDex.DreamApp.Items.FirstOrDefault(item => string.Equals(item.WidgetId, Environment.Widgets.Attendees.ToString(), StringComparison.OrdinalIgnoreCase));
			if (attendees == null)
			{
				Log.Warning("No attendees block present!");
				return;
			}
			Allowed = !string.IsNullOrEmpty((string)applicationSettings.LoadValue("LinkedInUserId", null, attendees));
			if (Allowed)
			{
				// Skips items with null or empty WidgetId before the case-insensitive comparison.
				var shakerItem = AppData.MitaDex.DreamApp.Items.FirstOrDefault(item => !string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals("DCB1E29E-A068-4F67-B152-8F9C126451F1", StringComparison.OrdinalIgnoreCase));
				if (shakerItem != null)
				{
					var shaker = ServiceLocator.Default.Resolve<IShakerService>();
					if (shaker != null)
					{
						shaker.Prepare(shakerItem);
					}
				}
			}
			else
			{
				if (introOnScreen)
					return; // Display no more than once

				// Sets introOnScreen only when an introduction screen is actually started.
				if (!string.IsNullOrEmpty(ApplicationItem["introduction"]))
				{
					introOnScreen = true;
					ShowIntroductionScreen();
					return;
				}
				else
				{
					OpenAttendee(null);
				}
			}
		}

		/// <summary>
		/// Resets the once-only flag, so a later disallowed shake can show the introduction again.
		/// </summary>
		void CloseIntroduction(object sender = null, System.EventArgs e = null)
		{
			introOnScreen = false;
			OpenAttendee(null);
		}

		/// <summary>
		/// Releases both flags, so the next shake is accepted and a new invitations screen can
		/// open.
		/// </summary>
		internal void DisplayClosed()
		{
			displayOpen = false;
			Pending = false;
		}

		// Explicit interface implementation
		void IShakerService.CloseIntroduction()
		{
			CloseIntroduction(null, null);
		}

		ApplicationItem detailChild = null;

		void ShowIntroductionScreen()
		{
			Log.Info("Show introduction screen");
			// Passes the introduction text to ShakeIntroView as its "text" value.
			var colchild = this.ApplicationItem.CreateChild("Shake", typeof(ShakeIntroView), true, null,
				new KeyValuePair<string, string>("text", ApplicationItem["introduction"]));
			Runtime.ApplicationInstance.CurrentActivity.StartActivity(UIManager.CreateIntent(Runtime.ApplicationInstance.CurrentActivity, colchild));
		}

		void DisplayMessage()
		{
			global::Android.Widget.Toast.MakeText(Runtime.ApplicationInstance.CurrentActivity, L.S["Let's connect!"] + "\n" + L.S["Searching."], ToastLength.Long).Show();
		}

		void DisplayMessage(int timeout)
		{
			DisplayMessage();
		}

		void HideMessage()
		{

		}

		#region Display
		void StartInvitationsScreen()
		{
			Log.Info("Show invitations screen");

			// An already visible request activity is refreshed on the UI thread rather than opened
			// a second time; errors from the refresh are ignored.
			if (ShakeRequestActivity.Showing != null)
			{
				UIManager.Execute(() => { try { ShakeRequestActivity.Showing.RefreshDataRemote(); } catch { } });
				return;
			}

			if (displayOpen)
				return;

			displayOpen = true;
			// Uses the item's "ShakeRequest" template, or ItemTemplate when that value is null or
			// empty.
			detailChild = this.ApplicationItem.CreateChild(L.S["Let's connect!"], typeof(ShakeRequestActivity), true, null,
				new KeyValuePair<string, string>("ItemTemplate", this.ApplicationItem["ShakeRequest"].OrWhenNullOrEmpty(ItemTemplate)));

			UIManager.Execute(() => Runtime.ApplicationInstance.CurrentActivity.StartActivity(UIManager.CreateIntent(Runtime.ApplicationInstance.CurrentActivity, detailChild)));
		}

		#endregion
		#endregion
	}
}
