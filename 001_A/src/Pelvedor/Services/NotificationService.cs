/*
 * Stores the push token and enable flag, creates and cancels local notifications through the
 * Android platform service, and routes notification actions to registered command libraries. Push
 * registration and category subscriptions go through the usage service and report success only
 * when that call returns a non-null value, with exceptions logged and turned into false.
 * SetupAsync, started after a successful enable, registers a new push token when a push project id
 * is configured and, with notification permission, sends the user's last location. The nested
 * library handles the notification commands for refreshing the app user and opening a chat.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.OS;
using Foundation;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using MitaDex;

namespace Pelvedor.Services
{
	[Preserve(AllMembers = true)]
	[IoC.ServiceRegistration(typeof(INotificationService), Pelvedor.IoC.RegistrationType.Singleton)]
	internal class NotificationService : INotificationService
	{
		/// <summary>
		/// Resolved on first use, so the platform service is looked up only when a local
		/// notification is created or cancelled.
		/// </summary>
		private readonly Lazy<INotificationServiceAndroid> platformNotificationService;

		private CommandHandler commandHandler;

		public virtual bool NotificationsEnabled
		{
			get
			{
				IApplicationSettingsService applicationSettingsService = AppData.Services.IApplicationSettingsService;

				// Without the settings service, notifications count as enabled whenever a device
				// token is stored; with it, that same test is the default for an unsaved setting.
				if (applicationSettingsService == null)
					return !string.IsNullOrWhiteSpace(NotificationToken);

				return Global.DBBool(applicationSettingsService.LoadValue("NotificationEnabled", !string.IsNullOrWhiteSpace(NotificationToken)));
			}
			set { AppData.Services.IApplicationSettingsService.SaveValue("NotificationEnabled", value); }
		}

		public virtual string NotificationToken
		{
			get
			{
				return SystemInfo.LoadSetting("devicetoken");
			}
			set
			{
				SystemInfo.SaveSetting("devicetoken", value);
			}
		}

		public NotificationService()
		{
			commandHandler = new CommandHandler("NotificationCommandHandler", typeof(PelvedorMethodAttribute));

			commandHandler.RegisterCommandLibrary(typeof(NotificationCommandMethodLibrary));
			platformNotificationService = new Lazy<INotificationServiceAndroid>(() =>
			{
				return ServiceLocator.Default.Resolve<INotificationServiceAndroid>();
			});
		}

		public Guid CreateLocalNotification(string message, DateTime fireDate, string action, ArgumentStore arguments, LocalNotificationRepeatInterval repeatInterval = LocalNotificationRepeatInterval.None)
		{
			// In hosted mode nothing is scheduled and Guid.Empty is returned; the overload taking
			// an id has no such check.
			if (AppData.IsHosted)
			{
				return Guid.Empty;
			}

			Guid notificationId = Guid.NewGuid();

			CreateLocalNotification(notificationId, message, fireDate, action, arguments, repeatInterval);

			return notificationId;
		}

		public Guid CreateLocalNotification(Guid notificationId, string message, DateTime fireDate, string action, ArgumentStore arguments, LocalNotificationRepeatInterval repeatInterval = LocalNotificationRepeatInterval.None)
		{
			Arg.NotNullOrEmpty("message", message);

			platformNotificationService.Value.CreateLocalNotification(notificationId, message, fireDate, action, arguments, repeatInterval);

			return notificationId;
		}

		public void CancelLocalNotification(Guid notificationId)
		{
			Arg.NotNullOrEmpty("notificationId", notificationId);

			platformNotificationService.Value.CancelLocalNotification(notificationId);
		}

		/// <summary>
		/// Blank actions are ignored; others are run by the command handler against the registered
		/// libraries.
		/// </summary>
		public void HandleNotificationAction(string action)
		{
			if (!string.IsNullOrWhiteSpace(action))
			{
				commandHandler?.HandleCommand(action);
			}
		}

		public void RegisterCommandLibrary(Type commandLibraryType)
		{
			Arg.NotNull("commandLibraryType", commandLibraryType);

			commandHandler.RegisterCommandLibrary(commandLibraryType);
		}

		public void RegisterCommandLibrary<TLibrary>() where TLibrary : ICommandMethodLibrary
		{
			RegisterCommandLibrary(typeof(TLibrary));
		}

		public bool SubscribeToCategory(Guid categoryId)
		{
			Arg.NotNullOrEmpty("categoryId", categoryId);

			try
			{
				if (AppData.Services.IPelvedorUsageService.NotificationSubscribeCategory(categoryId) != null)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				Log.Debug(ex);
			}

			return false;
		}

		public Task<bool> SubscribeToCategoryAsync(Guid categoryId)
		{
			Arg.NotNullOrEmpty("categoryId", categoryId);

			// The id is checked on the calling thread before the task starts.
			return Task<bool>.Run(() =>
			{
				return SubscribeToCategory(categoryId);
			});
		}

		public bool UnsubscribeFromCategory(Guid categoryId)
		{
			Arg.NotNullOrEmpty("categoryId", categoryId);

			try
			{
				if (AppData.Services.IPelvedorUsageService.NotificationUnsubscribeCategory(categoryId) != null)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				Log.Debug(ex);
			}

			return false;
		}

		public Task<bool> UnsubscribeFromCategoryAsync(Guid categoryId)
		{
			Arg.NotNullOrEmpty("categoryId", categoryId);

			return Task<bool>.Run(() =>
			{
				return UnsubscribeFromCategory(categoryId);
			});
		}

		public Task SetupAsync(ApplicationInfo app = null)
		{
			return Task.Run(async () =>
			{
				app = app ?? AppData.Services.IApplicationService.CurrentApplication;
				// A missing widget or an empty project id leaves push setup undone.
				if (!string.IsNullOrEmpty(app.PushNotificationWidget?.CustomProperties["FirebaseProjectId"]))
				{
					HandleFCMRegistration();
					// The location is sent only with notification permission granted; the token
					// step above runs regardless.
					if ((await PermissionsManager.CheckPermissionAsync(Permissions.Notifications)).AllGranted)
					{
						await UpdateLastKnownUserLocationForPushMessages();
					}
				}
			});
		}

		/// <summary>
		/// Registers the push token that the push service has issued, when it is not the one stored. A token still to
		/// be issued reaches FCMIIDService.OnTokenRefresh, which registers it.
		/// </summary>
		private bool HandleFCMRegistration()
		{
			string token = Firebase.Iid.FirebaseInstanceId.Instance.Token;
			if (string.IsNullOrEmpty(token) || token == NotificationToken)
				return false;

			NotificationToken = token;
			if (NotificationsEnabled)
				AppData.MitaDex.StartTask((progress, state) => AppData.MitaDex.RegisterPushnotification((string)state), token);
			return true;
		}

		private async Task UpdateLastKnownUserLocationForPushMessages()
		{
			// Hosted runs only log whether location services exist and send nothing.
			if (AppData.IsHosted)
			{
				Log.Debug("Are location services are available: {0}", AppData.Services.IUserLocationService.LocationServiceIsAvailable);
				return;
			}
			// In single-app mode the update also needs geo-based push enabled on the current
			// application.
			if (Runtime.Instance.SingleAppMode)
			{
				ApplicationInfo currentApplication = AppData.Services.IApplicationService.CurrentApplication;
				if (currentApplication == null || !currentApplication.IsGeoBasedPushNotificationEnabled)
				{
					return;
				}
			}

			try
			{
				var locationService = ServiceLocator.Default.Resolve<IUserLocationService>();
				if (locationService.LocationServiceIsAvailable && PermissionsManager.HasPermission(Permissions.Location))
				{
					await locationService.GetLocationAsync();
					AppData.Services.IPelvedorUsageService.NotificationUpdateGeo(locationService.MyLocation.Latitude, locationService.MyLocation.Longitude);
				}
				else
				{
					// Without location service or permission, 0,0 is sent in place of a position.
					AppData.Services.IPelvedorUsageService.NotificationUpdateGeo(0, 0);
				}
			}
			catch (Exception ex)
			{
				Log.Debug(ex.ToString());
			}
		}

		public bool EnablePushNotifications()
		{
			try
			{
				if (AppData.Services.IPelvedorUsageService.NotificationRegister() != null)
				{
					// SetupAsync is started but not awaited, so true is returned before token and
					// location setup finish.
					SetupAsync();
					return true;
				}
			}
			catch (Exception ex)
			{
				Log.Debug(ex);
			}

			return false;
		}

		public Task<bool> EnablePushNotificationsAsync()
		{
			return Task<bool>.Run(() => EnablePushNotifications());
		}

		public bool DisablePushNotifications()
		{
			try
			{
				if (AppData.Services.IPelvedorUsageService.NotificationUnregister() != null)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				Log.Debug(ex);
			}

			return false;
		}

		public Task<bool> DisablePushNotificationsAsync()
		{
			return Task<bool>.Run(() => DisablePushNotifications());
		}

		/// <summary>
		/// Commands reachable through HandleNotificationAction, registered with the command handler
		/// in the constructor.
		/// </summary>
		internal class NotificationCommandMethodLibrary : ICommandMethodLibrary
		{
			public ExposureLevel LevelOfExposure { get { return ExposureLevel.NonPublic; } }
			public string Name { get { return "NotificationCommandMethodLibrary"; } }
			public void Initialize() { }

			[PelvedorMethod]
			[Obfuscation(Exclude = true)]
			private void UpdateAppUser()
			{
				var applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
				// With no application loaded yet, the user update waits for the first change to a
				// real application.
				if (applicationService.CurrentApplication == null || applicationService.CurrentApplication == ApplicationInfo.Empty)
				{
					EventHandler<ApplicationChangedEventArgs> applicationChangedEventHandler = null;
					// Declared before assignment so the handler can unsubscribe itself; it
					// detaches only after a non-empty application arrives, so the update runs
					// once.
					applicationChangedEventHandler = (s, e) =>
					{
						if (e.NewApplication != null && e.NewApplication != ApplicationInfo.Empty)
						{
							ApplicationUser user = e.NewApplication.ApplicationUserInstance;
							user?.Update().ConfigureAwait(false);

							applicationService.CurrentApplicationChanged -= applicationChangedEventHandler;
						}
					};

					applicationService.CurrentApplicationChanged += applicationChangedEventHandler;

				}
				else
				{
					ApplicationUser user = applicationService.CurrentApplication.ApplicationUserInstance;
					user?.Update().ConfigureAwait(false);
				}
			}

			/// <summary>
			/// Looks for the chat widget item under the attendees item with the given id, matching
			/// the widget id case-insensitively; when no such attendees item exists, it searches
			/// the application's own item list instead.
			/// </summary>
			private ApplicationItem FindChatApplicationItem(Guid attendeesApplicationItemId)
			{
				var applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
				ApplicationItem chatApplicationItem = null;
				var attendeesApplicationItem = applicationService.CurrentApplication.Items.FirstOrDefault(item => item.Id == attendeesApplicationItemId);
				if (attendeesApplicationItem != null)
				{
					chatApplicationItem = attendeesApplicationItem.GetChildren(false).FirstOrDefault(child => string.Equals(child.WidgetId, "BDABAF66-DBB4-44AF-A2DA-6C9E6A953D69", StringComparison.OrdinalIgnoreCase));
				}
				else
				{
					chatApplicationItem = applicationService.CurrentApplication.Items.FirstOrDefault(child => string.Equals(child.WidgetId, "BDABAF66-DBB4-44AF-A2DA-6C9E6A953D69", StringComparison.OrdinalIgnoreCase));
				}

				return chatApplicationItem;
			}

			[Obfuscation(Exclude = true)]
			[PelvedorMethod]
			private void ShowLIC(Guid attendeesApplicationItemId, string targetLinkedInUserId, bool fromFinishedLaunching, string message)
			{
				// Returns at once without a target user id or with an empty attendees item id.
				if (string.IsNullOrEmpty(targetLinkedInUserId) || Guid.Empty == attendeesApplicationItemId)
				{
					return;
				}
				IApplicationService applicationService = ServiceLocator.Default.Resolve<IApplicationService>();

				Action showChat = () =>
				{
					ApplicationItem chatApplicationItem = FindChatApplicationItem(attendeesApplicationItemId);
					if (chatApplicationItem == null)
					{
						return;
					}
					var conversation = Pelvedor.Widgets.CHATController.CreateConversationApplicationItem(chatApplicationItem, targetLinkedInUserId);
					// Example: the message "Team: meeting at noon" on a conversation still
					// captioned with the default text gives the caption "Team".
					if (conversation.Caption.Equals(L.S["Conversation"]) && message.Contains(":"))
						conversation.Caption = message.Substring(0, message.IndexOf(':'));

					UIManager.Display(conversation, true, true);
				};
				Action showNewChatNotification = () =>
				{
					// Opened straight away on API level 16 or later when fromFinishedLaunching is
					// set; otherwise an alert asks first and only the first button, Show, opens
					// the chat.
					if ((int)Build.VERSION.SdkInt >= 16 && fromFinishedLaunching)
					{
						showChat();
					}
					else
					{
						DWAlertView.Show(L.S["New chat message"], message,
							i =>
							{
								if (i == 0) { showChat(); }
							}, new[] { L.S["Show"], L.S["Close"] }, true);
					}
				};

				// No chat or alert is shown when the current item already belongs to the same
				// target user, compared case-insensitively.
				Action showLoveInACircleNotification = () =>
				{
					//check if currently in a lic2 and same targetLinkedInUserId. Get current Item user
					if (fromFinishedLaunching)
					{
						if (AppData.CurrentItem != null)
						{
							var currTLUid = AppData.CurrentItem["TargetUserIdentifier"];
							if (!string.IsNullOrEmpty(currTLUid) && currTLUid.Equals(targetLinkedInUserId, StringComparison.OrdinalIgnoreCase))
							{
								return;
							}
						}

						showChat();
					}
					else
					{
						// The null-conditional lookup lets a missing current item fall through to
						// the alert.
						var currTLUid = AppData.CurrentItem?["TargetUserIdentifier"];
						if (!string.IsNullOrEmpty(currTLUid) && currTLUid.Equals(targetLinkedInUserId, StringComparison.OrdinalIgnoreCase))
						{
							return;
						}
						showNewChatNotification();
					}
				};

				// Nothing is shown while no application is loaded.
				if (applicationService.CurrentApplication != null)
				{
					showLoveInACircleNotification();
				}
			}
		}
	}
}
