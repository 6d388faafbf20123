/*
 * Provides a singleton service that handles app-mode settings, client-context sends,
 * command-library registration and the check-in, refresh and user-update calls. Each of those data
 * calls catches exceptions and returns false, and its async variant runs the sync version on the
 * thread pool. Refresh starts Synchronize without waiting for it. Synchronize reads the push
 * widget's default device, registers the app profile through the whiteboard and, once notification
 * permission is granted, updates the user's location. A whiteboard command library registered in
 * the constructor handles user updates and profile prompts, and a separate validator checks widget
 * and web-service parameters by data type.
 */
using Android.Runtime;
using Pelvedor;
using Pelvedor.IoC;
using System.Timers;
using Pelvedor.Logging;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using Pelvedor.DataModel;
using System.Linq;
using Pelvedor.Services;
using System.Runtime.CompilerServices;
using Android.OS;

namespace Pelvedor
{
	/// <summary>
	/// Registered as a singleton, so the command library collection and the lazy rest helper are
	/// shared by every caller of the interface.
	/// </summary>
	[Register(typeof(IPelveDorService), RegistrationType.Singleton)]
	internal sealed class PelveDorService : IPelveDorService
	{
		/// <summary>
		/// Resolved on first Value access, so the rest helper need not be available from the
		/// locator when this constructor runs; Lazy's default mode also makes that first resolution
		/// thread-safe.
		/// </summary>
		private readonly Lazy<IRestHelper> _RestHelper;
		private CommandMethodLibraryCollection _CommandLibraries;

		public PelveDorService()
		{
			// The collection is built with the name "whiteboard" and the handler attribute type,
			// and the built-in library is registered right away, so its handlers exist before any
			// caller adds more libraries.
			this._CommandLibraries = new CommandMethodLibraryCollection("whiteboard", typeof(WhiteboardMessageHandlerAttribute));
			this._CommandLibraries.RegisterLibrary(typeof(IApplicationMachineService_Whiteboard));
            this._RestHelper = new Lazy<IRestHelper>(() => ServiceLocator.Current.GetInstance<IRestHelper>());
		}
		#region IPelveDorService

		public bool SingleAppMode
		{
			get
			{
				// When nothing is stored, the default is whether a target application id is set:
				// with id "abc" this yields true, and with a blank id it yields false.
				return (Convert.ToBoolean(Application.Registry.Locate("singleapp", !string.IsNullOrWhiteSpace(this.TargetApplicationId))) == true);
			}
			set
			{
				// The setter writes to Application.Registry, while TargetApplicationId uses
				// Client.Registry, so the two settings live in different stores.
				Application.Registry.Create("singleapp",  value);
			}
		}

		public string TargetApplicationId
		{
			get
			{
				return Client.Registry.GetValue("targetapplicationid");
			}
			set
			{
				Client.Registry.SetValue("targetapplicationid", value);
			}
		}

		/// <summary>
		/// While the app is in the background nothing is sent and Guid.Empty is returned. Otherwise
		/// a fresh id is generated and the call is forwarded to the overload that takes an id.
		/// </summary>
		public Guid ClientContext(string name, DateTime timestamp, string key, ContextValue value, ClientContextCondition type = ClientContextCondition.Save)
		{
			if (Application.IsInBackground) {
				return Guid.Empty;
			}
			Guid id = Guid.NewGuid();
			Guid announcementid = ClientContext(id, name, timestamp, key, value, type);
			return id;
		}

		public Guid ClientContext(Guid id, string name, DateTime timestamp, string key, ContextValue value, ClientContextCondition type = ClientContextCondition.Save)
		{
			Parameter.Validate("name", name);
			// The async send is not awaited, so the id returns before delivery and send failures
			// are not reported to the caller.
			this._RestHelper.Value.SendClientContextAsync(id, name, timestamp, key, value, type);
			return id;
		}

		public void ClientAnnouncementAcknowledgment(Guid id)
		{
			Parameter.Validate("id", id);
			// The acknowledgment is also started without awaiting its result.
			this._RestHelper.Value.SendClientAnnouncementAcknowledgmentAsync(id);
		}

		/// <summary>
		/// This overload never lets an exception out: blank names and registration errors are only
		/// logged, and a false result from the collection is logged as a skip.
		/// </summary>
		public void RegisterCommandLibrary(string typeName)
		{
			if (string.IsNullOrWhiteSpace(typeName))
			{
				VerboseCommand.WriteEvent("Command libary type name is not set.");
				return;
			}
			try
			{
				if (this._CommandLibraries.RegisterLibrary(typeName))
				{
					VerboseCommand.WriteEvent("Registered command library: {0}", typeName);
				}
				else
				{
					VerboseCommand.WriteEvent("Skipping registration of command libary.");
				}
			}
			catch (Exception exception)
			{
				VerboseCommand.Exception(exception);
			}
		}
		/// <summary>
		/// Unlike the string overload, this one lets validation and registration exceptions reach
		/// the caller.
		/// </summary>
		public void RegisterCommandLibrary(Type type)
		{
			Parameter.Validate("type", type);
			this._CommandLibraries.RegisterLibrary(type);
		}

		public void RegisterCommandLibrary<T>() where T : ICommandMethodLibrary
		{
			this.RegisterCommandLibrary(typeof(T));
		}

        /// <summary>
        /// Returns true only when the data call yields a non-null result; a null result and a
        /// logged exception both give false.
        /// </summary>
        public bool CheckInMobile(Guid id)
        {
            Parameter.Validate("id", id);
            try
            {
                var checkedIn = Data.CheckInMobile(id);
                if (checkedIn != null)
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                VerboseCommand.WriteEvent(exception);
            }
            return false;
        }

        /// <summary>
        /// Validation runs on the calling thread before the work is queued; the check-in itself
        /// then runs on the thread pool.
        /// </summary>
        public Task<bool> CheckInMobileAsync(Guid id)
        {
            Parameter.Validate("id", id);
            return Task.Run(() => { return this.CheckInMobile(id); });
        }

        public bool CheckIn(Guid id)
		{
			Parameter.Validate("id", id);
			try {
				var response = Data.CheckIn(id);
				if (response != null) {
					return true;
				}
			} catch (Exception exception) {
				VerboseCommand.WriteEvent(exception);
			}
			return false;
		}

		public Task<bool> CheckInAsync(Guid id)
		{
			Parameter.Validate("id", id);
			return Task.Run(() => { return this.CheckIn(id); });
		}

        /// <summary>
        /// Returns the running task so callers may await it; Refresh does not. A null argument
        /// falls back to the current application's info.
        /// </summary>
        public Task Synchronize(ApplicationInfo application = null)
		{
			var task = Task.Run(async () => {

                var app = application ?? Application.Current.ApplicationInfo;

				if (app.PushNotificationWidget != null) {
					var defaultDevice = app.PushNotificationWidget.CustomProperties["DefaultDevice"];
					VerboseCommand.WriteInformation("Default device: {0}", defaultDevice);
					// An empty or missing default device skips both profile registration and the
					// location update.
					if (!string.IsNullOrEmpty(defaultDevice)) {
						this.RegisterAppProfile(defaultDevice);
						// Profile registration happens whatever the permission state, but the
						// location update waits until every notification permission is granted.
						var permissionsResult = await PermissionsManager.CheckPermissionAsync(Permissions.Notifications);
						if (permissionsResult.AllGranted) {
							await this.UpdateUserLocationAsync ();
						}
					}
				}
			});
            return task;
        }

		public bool Refresh()
		{
			try
			{
				var refreshed = Data.Refresh();
				if (refreshed != null)
				{
					// The task is not awaited, so true means only that the data refresh returned a
					// result, not that synchronization finished.
					var synchronizeTask = this.Synchronize(null);
					return true;
				}
			}
			catch (Exception exception)
			{
				VerboseCommand.WriteEvent(exception);
			}
			return false;
		}

		public Task<bool> RefreshAsync()
		{
			return Task.Run(() => { return this.Refresh(); });
		}

		public bool UpdateApplicationUser()
		{
			try
			{
				// Follows the same pattern as CheckIn: a non-null result means success, and
				// exceptions are logged and turned into false.
				var updated = Data.UpdateApplicationUser();
				if (updated != null)
				{
					return true;
				}
			}
			catch (Exception exception)
			{
				VerboseCommand.WriteEvent(exception);
			}
			return false;
		}

		public Task<bool> UpdateApplicationUserAsync()
		{
			return Task.Run(() => { return this.UpdateApplicationUser(); });
		}
		#endregion

		/// <summary>
		/// Acts only when the whiteboard entry for the register-profile id is open for this device.
		/// An empty registered value or a device mismatch closes the entry and stops.
		/// </summary>
		private void RegisterAppProfile(string defaultDevice)
		{
			if (WhiteboardManager.IsOpen(PushNotificationManager.RegisterAppProfileID, defaultDevice))
			{
				string registeredId = WhiteboardManager.GetValue(PushNotificationManager.RegisterAppProfileID);
				if (string.IsNullOrEmpty(registeredId))
				{
					WhiteboardManager.Close(PushNotificationManager.RegisterAppProfileID);
					return;
				}
				string targetApplicationID = Client.Registry.GetValue("targetapplicationid");
				// With default device "A" and stored target id "B" the entry is closed and nothing
				// is queued; only an exact, case-sensitive match continues.
				if (!string.Equals(defaultDevice, targetApplicationID))
				{
					VerboseCommand.WriteDebug("Default device not used for registration: (RestHelper: {1}, ClientApplication: {0})", targetApplicationID, defaultDevice);
					WhiteboardManager.Close(PushNotificationManager.RegisterAppProfileID);
					return;
				}
				// This reads the same key just compared to the default device, which Synchronize
				// has already checked is non-empty, so this branch runs whenever it is reached
				// from there.
				string clientContext = Client.Registry.GetValue("targetapplicationid");
				if (!string.IsNullOrEmpty(clientContext))
				{
					// re-register client profile
					if (Settings.Current.GCMEnabled)
					{
						// With GCM enabled, device registration is queued with the id as state;
						// otherwise an application-user update is queued. Both calls pass the same
						// trailing arguments.
						Application.MitaDex.Queue(new WorkItemCallback((progress, state) => Application.MitaDex.RegisterClientDevice((string)state)), clientContext, null, 1, 0);
					}
					else
					{
						Application.MitaDex.Queue(new WorkItemCallback(this.OnAplicationUserExecute), null, null, 1, 0);
					}
				}
				// This is logged once the work is queued, not after it has run.
				VerboseCommand.WriteDebug ("(RestHelper rahmen) => whiteboard: {0} completed with {1}", defaultDevice, registeredId);

			}
		}

		/// <summary>
		/// Skipped in the background. In single-app mode it also needs a current application with
		/// geo-based push enabled; otherwise that check does not apply.
		/// </summary>
		private async Task UpdateUserLocationAsync()
		{
			if (Application.IsInBackground)
			{
				VerboseCommand.WriteEvent("Skipping location update in background. Location service available: {0}", Application.Current.LocationServiceIsAvailable);
				return;
			}
			if (PelveDorServices.Current.SingleAppMode)
			{
				var application = Application.Current.ApplicationInfo;
				if (application == null || !application.IsGeoBasedPushNotificationEnabled)
				{
					return;
				}
			}
			try
			{
				var locationService = ServiceLocator.Current.GetInstance<ILocationService>();
				if (locationService.LocationServiceIsAvailable && PermissionsManager.HasPermission(Permissions.Location))
				{
					var location = await locationService.GetLocationAsync();
					// Coordinates are read from MyLocation after the fetch completes, not from the
					// awaited result.
					Application.Current.SetUserLocation(locationService.MyLocation.Latitude, locationService.MyLocation.Longitude);
				}
			}
			catch (Exception ex)
			{
				// Failures are logged here, so they never fault the Synchronize task.
				VerboseCommand.WriteEvent(ex.ToString());
			}
		}

		/// <summary>
		/// Adapts UpdateApplicationUser to the work-item callback shape; progress and state are
		/// ignored.
		/// </summary>
		private void OnAplicationUserExecute(ProgressCallback progress, object state)
		{
			bool updated = this.UpdateApplicationUser();
		}

	}

	/// <summary>
	/// Library registered by the service constructor. Its handlers are private methods marked with
	/// the whiteboard attribute, and Initialize has nothing to set up.
	/// </summary>
	internal sealed class IApplicationMachineService_Whiteboard : ICommandMethodLibrary
	{
		public ExposureLevel LevelOfExposure
		{
			get
			{
				return ExposureLevel.NonPublic;
			}
		}

		public string Name
		{
			get
			{
				return "PelveDorService";
			}
		}

		public void Initialize()
		{
		}

		/// <summary>
		/// Without a current application, a one-shot handler waits for a user-changed event with a
		/// non-empty application and updates that user. Otherwise the current user is updated at
		/// once; neither update is awaited.
		/// </summary>
		[WhiteboardMessageHandler]
		private void UpdateAppUser()
		{
			var config = ServiceLocator.Current.GetInstance<IConfigurationManager>();
			if (config.CurrentApplication == null || config.CurrentApplication == ApplicationInfo.Empty) {
				// Declared as null first so the lambda can refer to itself when unsubscribing.
				EventHandler<ApplicationChangedEventArgs> handler = null;
				handler = (sender, item) => {
					if (item.NewApplication != null && item.NewApplication != ApplicationInfo.Empty) {
						var user = item.NewApplication.ApplicationUserInstance;
						if (user != null) {
							var update = user.Update().ConfigureAwait(false);
						}
						// The handler detaches only after a non-empty application arrives; events
						// carrying a null or empty application leave it attached.
						config.OnApplicationUserChanged -= handler;
					}
				};
				config.OnApplicationUserChanged += handler;
				return;
			}
			var currentUser = config.CurrentApplication.ApplicationUserInstance;
			if (currentUser != null) {
				var update = currentUser.Update().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Finds the current application's item with this id and returns its first descendant whose
		/// widget id is "home", ignoring case. If no item matches, it returns the first top-level
		/// "home" item, or null.
		/// </summary>
		private DesignTimeApplicationElement FindApplication(Guid applicationId)
		{
			var config = ServiceLocator.Current.GetInstance<IConfigurationManager>();
			DesignTimeApplicationElement result = null;
			DesignTimeApplicationElement element = config.CurrentApplication.Items.FirstOrDefault(a => a.Id == applicationId);
			if (element != null) {
				result = ApplicationItemHelper.GetItems(element, false)
					.FirstOrDefault(e => string.Equals(e.WidgetId, "home", StringComparison.OrdinalIgnoreCase));
			} else {
				// return the default form, if any
				result = config.CurrentApplication.Items
					.FirstOrDefault(e => string.Equals(e.WidgetId, "home", StringComparison.OrdinalIgnoreCase));
			}
			return result;
		}

        /// <summary>
        /// The check action decides whether to skip, open directly or ask the user first; nothing
        /// runs without a current application.
        /// </summary>
        [WhiteboardMessageHandler]
		private void ShowLIC(Guid attendeesApplicationItemId, string targetLinkedInUserId, bool fromFinishedLaunching, string message)
		{
			Parameter.ValidateString("targetLinkedInUserId", targetLinkedInUserId);
            VerboseCommand.WriteEvent("Display push notification with LinkedIn profile explanation - FromFinishedLaunching={0}", fromFinishedLaunching);
            var model = ServiceLocator.Current.GetInstance<IConfigurationManager>();
            Action open = () =>
            {
                var designItem = this.FindApplication (attendeesApplicationItemId);
                if (designItem == null)
                {
                    VerboseCommand.WriteWarning("Application item not found");
                    return;
                }
                var item = WidgetItemFactory.Create(designItem, targetLinkedInUserId);
                try { 
                    // When the caption equals the modify-profile string and the message contains
                    // "Amend:", the caption becomes the text before the first colon, e.g. "Amend:
                    // new role" gives "Amend". Any exception here is swallowed, so opening still
                    // goes ahead.
                    if (item.Caption.Equals(R.Strings[StringDictionary.ModifyProfileCaption]))
                    {
                        if (message.Contains("Amend:"))
                        {
                            string[] txt = message.Split(':');
                            if (txt.Length >= 1)
                            {
                                item.Caption = txt[0];
                            }
                        }
                    }
                }
                catch (Exception) { }
                ApplicationWorkflow.Open(item, true, true);

            };
			// The item opens only when the dialog reports choice 0; any other result does nothing.
			Action<int> askUserToOpen = delegate(int result) {
				if (result == 0) {
					open();
				}
			};
			Action showDialog = delegate {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean && fromFinishedLaunching)
                {
                    open();
                }
                else
                {
                    // The dialog shows the invite title and the notification message, and its
                    // answer is passed to askUserToOpen.
                    UserDialogs.AskUserToOpen(R.Strings[StringDictionary.ProiInviteTitle], message, askUserToOpen, new string[]{ R.Strings[StringDictionary.ApplicationBusy], R.Strings[StringDictionary.Connecting] }, true);
                }
			};
			Action check = delegate {
	            // On launch, a stored "proi" value equal to the target user id (ignoring case)
	            // suppresses the prompt; otherwise the item opens without asking. Only this path
	            // guards against a null registry.
	            if (fromFinishedLaunching)
	            {
	                if (Application.Registry != null)
	                {
	                    var option = Application.Registry["proi"];
	                    if (!string.IsNullOrEmpty(option))
	                    {
	                        if (option.Equals(targetLinkedInUserId, StringComparison.OrdinalIgnoreCase))
	                        {
	                            return;
	                        }
	                    } 
	                }
	                open();
	                return;
	            }
	            // Outside launch the same suppression check applies, and then the user is asked
	            // through the dialog.
	            var registeredOption = Application.Registry["proi"];
	            if (!string.IsNullOrEmpty(registeredOption))
	            {
	                if (registeredOption.Equals(targetLinkedInUserId, StringComparison.OrdinalIgnoreCase))
	                {
	                    return;
	                }
	            } 
	            showDialog();
			};

            // Without a current application the event is logged and nothing is shown.
            if (model.CurrentApplication == null)
            {
                VerboseCommand.WriteEvent("Application not set");
                return;
            }
            check();

		}

	}

	[Register(typeof(IParameterValidator), RegistrationType.Singleton)]
	internal sealed class ParameterValidator : IParameterValidator
    {
        /// <summary>
        /// Fails for null and for values whose string form is empty or whitespace.
        /// </summary>
        private bool ValidateObject(object value)
        {
            if (value == null)
            {
                return false;
            }
            string valueAsString = value.AsString();
            return this.ValidateSpaceString(valueAsString);
        }
        /// <summary>
        /// A value must first pass the non-blank check and then be a valid IP string; "   " fails
        /// before the IP check.
        /// </summary>
        private bool IpValidateObject(object value)
        {
            bool validated = this.ValidateObject(value);
            if (!validated)
            {
                return false;
            }
            string valueAsString = value.AsString();
            if (validated)
            {
                return this.ValidateIp(valueAsString);
            }
            return false;
        }

        /// <summary>
        /// Strings must be non-empty, though whitespace-only strings pass; any other non-null value
        /// passes.
        /// </summary>
        public bool ValidateValue(object value)
        {
            if (value is String)
            {
                return this.ValidateString(value.AsString());
            }
            return (value != null);
        }

        /// <summary>
        /// Only DateTime.MinValue is rejected among DateTime values; any other non-null object
        /// passes.
        /// </summary>
        public bool ValidateDateTime(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value) != DateTime.MinValue;
            }
            return (value != null);
        }

        public bool ValidateString(string value)
        {
            return !(string.IsNullOrEmpty(value));
        }

        public bool ValidateSpaceString(string value)
        {
            return !(string.IsNullOrWhiteSpace(value));
        }

        public bool ValidateIp(string value)
        {
            return value.IsValidIp();
        }

        /// <summary>
        /// A null widget parameter fails, but a parameter that neither it nor its binding marks as
        /// required passes without checking its value.
        /// </summary>
        public bool ValidateParameter(WidgetParameter parameter)
        {
            if (parameter == null)
            {
                return false;
            }
            if (ObjectRequired(parameter)) {
                // The binding's data type takes precedence. If it is empty, the binding's
                // JavaScript value name is used, and lowercasing lets "DateTime" match "datetime".
                string dataType = parameter.ParameterBinding != null ? parameter.ParameterBinding.DataType : parameter.DataType;
                if (string.IsNullOrEmpty(dataType))
                {
                    if (parameter.ParameterBinding != null)
                    {
                        dataType = parameter.ParameterBinding.JavaScriptValueName(); 
                    }
                }
                string dt = (dataType ?? string.Empty).ToLower();
                switch (dt)
                {
                    case "str":
                        return IpValidateObject(parameter.GetValue());
                    case "string":
                    case "guid":
                        return ValidateValue(parameter.GetValue());
                    case "number":
                    case "date":
                        return ValidateValue(parameter.GetValue());
                    case "bool":
                    case "boolean":
                        return ValidateValue(parameter.GetValue());
                    case "datetime":
                        return ValidateDateTime(parameter.GetValue());
                    default:
                        // Unknown or empty types fall back to the strictest general check, which
                        // also rejects whitespace strings.
                        return ValidateObject(parameter.GetValue());
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike the widget overload, a null or optional parameter passes. There is no "datetime"
        /// case, so such values go through ValidateObject.
        /// </summary>
        public bool ValidateParameter(WSInputParameter parameter)
        {
            if (parameter == null)
            {
                return true;
            }
            if (!parameter.IsRequired)
            {
                return true;
            }
            string dataType = (parameter.DataType ?? string.Empty).ToLower();
            switch (dataType)
            {
                case "str":
                    return IpValidateObject(parameter.GetValue());
                case "string":
                case "guid":
                    return ValidateValue(parameter.GetValue());
                case "number":
                case "date":
                    return ValidateValue(parameter.GetValue());
                case "bool":
                case "boolean":
                    return ValidateValue(parameter.GetValue());
                default:
                    return ValidateObject(parameter.GetValue());
            }
        }

        /// <summary>
        /// A parameter counts as required if it or its binding, when present, is marked required.
        /// </summary>
        static bool ObjectRequired(WidgetParameter instance)
        {
            if (instance.IsRequired)
            {
                return true;
            }
            var binding = instance.ParameterBinding;
            if (binding != null)
            {
                if (binding.IsRequired)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
