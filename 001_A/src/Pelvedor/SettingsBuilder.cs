/*
 * Builds the rows of a settings screen and the items of an option menu from the current
 * application's data and the signed-in user. BuildSettings gathers account, upgrade-code,
 * push-notification and licence rows, drops null rows and groups the rest by category into
 * captioned SettingsRows sections. BuildOptionMenu builds a list of ApplicationItems, adding
 * entries according to the user's authorization level. Many rows fill their layouts later, in
 * OnBindLayout callbacks. Some rows start asynchronous work whose handlers remove themselves and
 * ask the controller to Rebuild, so the rows produced can change from one build to the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Android.App;
using Android.Content.PM;
using static Pelvedor.FacebookDataConnector;

namespace Pelvedor
{
	/// <summary>
	/// Has only static members. Each method returns a new row or item; state carries over between
	/// calls only through AppData, flags stored on appItem and the controller.
	/// </summary>
	public class SettingsBuilder
	{
		/// <summary>
		/// The detail layout is bound lazily, so Access.LogedInUser is read when the detail view is
		/// shown, not when the row is built.
		/// </summary>
		internal static SettingsRow BuildFacebookSetting()
		{
			var facebookRow = new SharedView(@"<container direction=""vertical""><container direction=""vertical"" padding=""44""><image name=""image"" width=""80"" height=""80"" gravity=""center"" /><label name=""Name"" fontSize=""26"" bold=""1"" TextColor=""title"" padding=""22,10,22,10"" contentAlignment=""center"" /><button name=""button"" width=""100"" height=""44"" gravity=""center"" /></container></container>");

			facebookRow.OnBindLayout = (layout) =>
			{
				var fbUser = Access.LogedInUser;

				layout.Controls["image"].Value = fbUser.PictureUrl;
				layout.Controls["name"].Value = fbUser.name;

				var button = layout.Controls["button"] as Pelvedor.Scripting.ButtonProxy;
				button.Title = L.S["Logout"];

				// Logout clears the session, calls GetAccessTokenAsync with an empty callback and
				// then finishes the current activity, which closes the detail screen.
				button.BindClick(() => {

					Access.Logout();
					Access.GetAccessTokenAsync((done, ex) => {
					});
					Runtime.ApplicationInstance.CurrentActivity.Finish();
				});
			};

			// The value text starts empty; the value label is filled on bind from the current
			// login state.
			var facebookSetting = new SettingsRowWithDetailTemplate(L.S["Facebook"], String.Empty, facebookRow, L.S["Account"]);

			facebookSetting.OnBindLayout = (obj) =>
			{
				obj.Controls["valueLabel"].Value = Access.IsLoggedin ? Access.LogedInUser.name : (obj.Controls["valueLabel"].Value = L.S["Not logged in"]);
			};

			// The click callback returns true only when a user is logged in, and that result is
			// handed back to BindClickEvent.
			facebookSetting.BindClickEvent(() =>
			{
				return Access.IsLoggedin ? true : false;
			});

			return facebookSetting;
		}

		/// <summary>
		/// A null layout is ignored, which covers an update event that arrives before the row was
		/// ever displayed. Authorized users see their full name, and see their level only if they
		/// are also in the Employee role. Everyone else sees a "Register..." prompt with the level
		/// hidden.
		/// </summary>
		static void BindUserToLayout(LayoutTemplate layout, Pelvedor.DataModel.ApplicationUser user)
		{
			if (layout == null) return;
			if (user.IsInRole(Environment.AuthorizationLevel.Authorized))
			{
				layout.Controls["username"].Value = user.FullName;

				layout.Controls["level"].Visible = user.IsInRole(Environment.AuthorizationLevel.Employee);
				layout.Controls["level"].Value = user.LevelAsString;
			}
			else
			{
				layout.Controls["username"].Value = L.S["Register"] + "...";
				layout.Controls["level"].Visible = false;
			}
		}

		/// <summary>
		/// The global cache size is measured once, when the row is built, and formatted by
		/// Util.BytesSize. It only changes after the settings are rebuilt.
		/// </summary>
		internal static SettingsRow BuildCacheRow(ApplicationItem appItem, SettingsViewControllerNew controller)
		{
			var appService = IoC.ServiceLocator.Default.Resolve<Services.IApplicationService>();

			return new SettingsRow(L.S["Disk cache"], Util.BytesSize(appService.GetApplicationCacheSize(Pelvedor.Services.ApplicationCacheType.Global)), null, true);
		}

		/// <summary>
		/// Reuses a child of appItem whose caption matches the localized "Licenses" text. Only when
		/// there is none does it create a WebViewActivity child pointing at the bundled
		/// licenses.html asset, so repeated builds do not keep adding children.
		/// </summary>
		internal static SettingsRow BuildAcknowledgementsRow(ApplicationItem appItem, SettingsViewControllerNew controller)
		{
			var name = L.S["Licenses"];

			var closedSourceItem = appItem.Children != null ? appItem.Children.FirstOrDefault(a => a.Caption == name) : null;

			if (closedSourceItem == null)
			{
				closedSourceItem = appItem.CreateChild(name, typeof(WebViewActivity));

				closedSourceItem["url"] = "file:///android_asset/licenses.html";
				closedSourceItem["Transparent"] = "false";
				closedSourceItem["WideViewPort"] = "false";
			}

			return new SettingsRowWithDetail(L.S["Open source licenses"], String.Empty, closedSourceItem, L.S["ACKNOWLEDGEMENTS"]);
		}

		/// <summary>
		/// The enable switch is always returned. The subscriptions row is kept only when
		/// notifications are on and appItem's "HasNotificationsDataList" flag reads true.
		/// </summary>
		internal static IEnumerable<SettingsRow> BuildNotificationSettings(ApplicationItem appItem, SettingsViewControllerNew controller)
		{
			// PUSH NOTIFICATION
			var settingsCategory = L.S["PUSH NOTIFICATIONS"];
			var notificationsEnabled = AppData.Services.INotificationService.NotificationsEnabled;
			var theSettings = new List<SettingsRow>
			{
				BuildNotificationEnabledRow(settingsCategory, controller)
			};

			// BuildNotificationSubscriptionsRow runs as an argument before AddIf tests the
			// condition, so it runs on every build. Its datasource update is what can set the flag
			// and make the row appear on a later Rebuild.
			theSettings.AddIf(notificationsEnabled && MitaDex.Global.DBBool(appItem["HasNotificationsDataList"]), BuildNotificationSubscriptionsRow(appItem, controller, settingsCategory));
			return theSettings;
		}

		/// <summary>
		/// The switch starts from the service's current NotificationsEnabled value. The label falls
		/// back to the English text when the localized string is null or empty.
		/// </summary>
		static SettingsRow BuildNotificationEnabledRow(String category, SettingsViewControllerNew controller)
		{
			var result = new SettingsRowSwitch(
					(L.S["Enable notifications"]).OrWhenNullOrEmpty("Enable notifications"),
					AppData.Services.INotificationService.NotificationsEnabled,
					category);

			// Awaits the enable or disable call, shows an alert on failure, saves
			// "NotificationEnabled" and then calls controller.Rebuild so the subscriptions row is
			// added or removed to match.
			result.OnChanged = async (enabled) =>
			{
				if (enabled == true)
				{
					var enabledNotifications = await AppData.Services.INotificationService.EnablePushNotificationsAsync();

					if (enabledNotifications == false)
					{
						AppData.Services.IUIService.ShowAlertMessage(
							L.S["Something went wrong"],
							L.S["We couldn't enable push notification, maybe you are offline or you might not have allowed this app to send push notifications."],
							new[]
							{ 
								    L.S["Dismiss"]
							});

						// After a failed enable, the switch value is set back to off through
						// UIManager.Execute, and UpdateControl redraws it.
						UIManager.Execute(() =>
						{
							result.SwitchControl.Value = false;
							result.SwitchControl.UpdateControl();
						});
					}

					// In previewer or hosted mode true is saved whatever the service returned;
					// otherwise the real outcome of the enable call is saved.
					if (AppData.IsPreviewer || AppData.IsHosted)
						AppData.Services.IApplicationSettingsService.SaveValue("NotificationEnabled", true);
					else
						AppData.Services.IApplicationSettingsService.SaveValue("NotificationEnabled", enabledNotifications);
				}
				else
				{
					var success = await AppData.Services.INotificationService.DisablePushNotificationsAsync();

					if (success == false)
					{
						AppData.Services.IUIService.ShowAlertMessage(
						L.S["Something went wrong"],
							L.S["We couldn't disable push notification, maybe you are offline or we are experiencing some technical problems."],
							new[]
							{ 
									L.S["Dismiss"]
							});
					}

					// A successful disable saves !true = false. A failed one saves true, because
					// notifications are still on.
					if (AppData.IsPreviewer || AppData.IsHosted)
						AppData.Services.IApplicationSettingsService.SaveValue("NotificationEnabled", false);
					else
						AppData.Services.IApplicationSettingsService.SaveValue("NotificationEnabled", !success);
				}

				controller.Rebuild();
			};

			return result;
		}

		/// <summary>
		/// Builds a row that opens the message-category screen. It also fetches that screen's data
		/// once, to learn whether any categories exist.
		/// </summary>
		static SettingsRow BuildNotificationSubscriptionsRow(ApplicationItem appItem, SettingsViewControllerNew controller, String category)
		{
			var text = SettingsRow.CreateOuterContainerTemplate(SettingsRow.CreateNameTemplate(L.S["Subscriptions"]) + SettingsRow.CreateArrowTemplate());

			var messageCategoryItem = appItem.CreateChild(L.S["Subscriptions"], typeof(Widgets.MSGCategoryController));

			if (messageCategoryItem != null)
			{
				messageCategoryItem.Widget = "MessagesCategories";
				messageCategoryItem.WidgetId = "86142FF4-B586-4E75-8980-CE086B18927C";

				var datasource = DataConnectors.GetDataSource<IDataSource>(messageCategoryItem.Widget, messageCategoryItem);

				if (datasource != null)
				{
					// The handler is declared before it is assigned so the lambda can remove
					// itself. It detaches after the first UpdateCompleted, whether or not parsing
					// succeeded.
					DataSourceUpdateCompletedEventHandler handler = null;
					handler = () =>
					{
						IList<CMSListContent> items;

						if (datasource.TryParseDataAsList(out items))
						{
							// On the first non-empty list the flag is stored as "True" and the
							// settings are rebuilt on the UI thread. On that rebuild the flag is
							// already set, so the new handler does not trigger another Rebuild and
							// the cycle ends.
							if (items.Count >= 1 && !MitaDex.Global.DBBool(appItem["HasNotificationsDataList"]))
							{
								appItem["HasNotificationsDataList"] = true.ToString();

								UIManager.Execute(controller.Rebuild);
							}
						}

						datasource.UpdateCompleted -= handler;
					};

					datasource.UpdateCompleted += handler;
					datasource.Update(false);
				}

				return new SettingsRowWithDetail(text, messageCategoryItem, category);
			}

			// A null result reaches the settings list through AddIf and is removed by the null
			// filters in BuildSettings.
			return null;
		}

		/// <summary>
		/// The caption comes from the first non-client-only item whose WidgetId parses to the
		/// loyalty-card widget id, or is "App account" when there is none. Guid.Parse throws on any
		/// WidgetId that is not a GUID.
		/// </summary>
		internal static SettingsRow AppRegistrationRow(ApplicationItem appItem)
		{
			var RegisterApp = AppData.MitaDex.DreamApp.Items.FirstOrDefault(i => !i.IsClientOnly && i.WidgetId != null && (Guid.Parse(i.WidgetId)) == Environment.Widgets.LoyaltyCard);
			var user = AppData.MitaDex.DreamApp.ApplicationUserInstance;

			var text = SettingsRow.CreateOuterContainerTemplate(SettingsRow.CreateNameTemplate(RegisterApp != null ? RegisterApp.Caption : L.S["App account"]) +
				@"<container direction=""vertical"" width=""wrap_content"" gravity=""right""  >" +
				@"<label TextColor=""thirdtextColor"" fontsize=""15"" padding=""7,0,7,5"" name=""username"" width=""wrap_content"" gravity=""right"" />" +
				@"<label TextColor=""thirdtextColor"" fontsize=""15"" padding=""-2,0,7,5"" name=""level"" width=""wrap_content"" gravity=""right"" />" +
				@"</container>" + SettingsRow.CreateArrowTemplate());

			// The navigation target is a new registration child. When a matching item exists its
			// settings are copied in with UpdateFrom, and the caption is then set to "Register" in
			// every case.
			var registerApp = appItem.CreateChild(string.Empty, typeof(Widgets.CCRegistrationController));

			if (RegisterApp != null)
				registerApp.UpdateFrom(RegisterApp, false, false, true);

			registerApp.Caption = L.S["Register"];

			// Holds the most recently bound layout so the update handler can fill it again. It
			// stays null until the row is first shown, and BindUserToLayout accepts that.
			LayoutTemplate layoutInstance = null;

			var result = new SettingsRowWithDetail(text, registerApp, L.S["ACCOUNT"])
			{
				OnBindLayout = (t) =>
				{
					layoutInstance = t;
					BindUserToLayout(t, user);
				}
			};

			// The handler removes itself after the first ApplicationUserDidUpdate. CleanUp removes
			// it as well, for a row thrown away before any update arrives; removing a delegate
			// that is no longer attached has no effect.
			EventHandler updatedUser = null;
			updatedUser = (sender, e) =>
			{
				BindUserToLayout(layoutInstance, user);
				user.ApplicationUserDidUpdate -= updatedUser;
			};

			user.ApplicationUserDidUpdate += updatedUser;

			// The Update task is not awaited; the refreshed user data reaches the row through
			// ApplicationUserDidUpdate.
			user.Update().ConfigureAwait(false);

			result.CleanUp = () => user.ApplicationUserDidUpdate -= updatedUser;

			return result;
		}

		/// <summary>
		/// Returns null when there is no current application or when neither login nor registration
		/// is enabled. An empty AccountId leads to a login item whose completion callback navigates
		/// to the main menu. Otherwise the row shows the provider icon, if any, the user's name and
		/// a "Logout" value, and opens the profile screen.
		/// </summary>
		internal static SettingsRow LoginLogoutRow(ApplicationItem appItem)
		{
			Arg.NotNull("appItem", appItem);
			var app = AppData.Services.IApplicationService.CurrentApplication;

			if (app == null) return null;

			if (app.IsUserLoginEnabled || app.IsUserRegistrationEnabled)
			{
				if (app.ApplicationUserInstance.AccountId == Guid.Empty)
				{
					var text = SettingsRow.CreateOuterContainerTemplate(SettingsRow.CreateNameTemplate(L.S["Login"]) + SettingsRow.CreateArrowTemplate());

					var login = Pelvedor.Widgets.Login.UserLoginController.CreateLoginControllerApplicationItem(appItem, L.S["Login"],
					                                                                               null,
					                                                                               null,
					                                                                               app.IsUserRegistrationEnabled,
					                                                                               null,
					                                                                               () =>
					{
						UIManager.NavigateTo(app.MainMenu.Id, true, false);
					},
					"application");


					return new SettingsRowWithDetail(text, login, L.S["ACCOUNT"]);
				}
				else
				{
					var icon = app.ApplicationUserInstance.Provider;
					var iconString = String.Empty;
					if (icon != null && !String.IsNullOrEmpty(icon.IconUrl))
					{
						iconString = String.Format(@"<image width=""30"" height=""30"" value=""{0}"" margin=""0,7,0,0"" gravity=""center"" />", icon.IconUrl);
					}

					var text = SettingsRow.CreateOuterContainerTemplate(iconString + SettingsRow.CreateNameTemplate(AppData.MitaDex.DreamApp.ApplicationUserInstance.FullName) + SettingsRow.CreateValueTemplate(L.S["Logout"]) + SettingsRow.CreateArrowTemplate());
					var profile = appItem.CreateChild(L.S["Your account"], typeof(Pelvedor.Widgets.Login.UserProfileController));

					return new SettingsRowWithDetail(text, profile, L.S["ACCOUNT"]);
				}
			}

			return null;
		}

		/// <summary>
		/// Only users who are Authorized but not Boss get this row, and only when the first
		/// Application widget under VisualRoot has a non-empty "RegisterUpgradeCode" value. Every
		/// other case returns null.
		/// </summary>
		internal static SettingsRow AppUpgradeCodeRow(ApplicationItem appItem, SettingsViewControllerNew controller)
		{
			var user = AppData.MitaDex.DreamApp.ApplicationUserInstance;

			if (!user.IsInRole(Environment.AuthorizationLevel.Authorized))
				return null;

			if (user.IsInRole(Environment.AuthorizationLevel.Boss))
				return null;

			var appSettings = AppData.MitaDex.DreamApp.VisualRoot.Children.FirstOrDefault(itm => itm.Widget == Widget.Application);
			if (appSettings == null)
				return null;
			var upgradeMethod = appSettings["RegisterUpgradeCode"];

			if (string.IsNullOrEmpty(upgradeMethod))
				return null;

			var template = @"<container direction=""horizontal"" padding=""10"" backgroundColor=""#FFFFFF""><textfield height=""44"" padding=""0,5,0,0"" name=""code"" placeholder=""Code"" /><button height=""33"" Value=""Upgrade"" padding=""0,5,0,0"" name=""upgradeButton"" gravity=""center"" /></container>";

			return new SettingsRow(template, L.S["Account"])
			{
				OnBindLayout = (layout) =>
				{
					var button = layout.Controls["upgradeButton"] as Pelvedor.Scripting.ButtonProxy;

					if (button != null)
					{
						// The click disables the button and shows the activity indicator, then
						// calls the usage service on a background task. Every UI change afterwards
						// goes back through UIManager.Execute.
						button.BindClick(() =>
						{
							controller.ShowActivityIndicator();
							button.Enabled = false;

							System.Threading.Tasks.Task.Run(() =>
							{
								try
								{
									var ds = IoC.ServiceLocator.Default.Resolve<IPelvedorUsageService>().UpgradeUsingUpgradeCode(AppData.MitaDex.DreamApp.Id, layout.Controls["code"].Value, user.EmailAddress, user.FullName);

									// Success needs a DataSet with a result table whose first row
									// has StatusCode 0. The user is then raised to Manager locally
									// and stored back on the app.
									if (ds != null && ds.Tables.Contains("result") && MitaDex.Global.DBInt(ds.Tables["Result"].Rows[0]["StatusCode"]) == 0)
									{
										user.AuthorizationLevel = (int)Environment.AuthorizationLevel.Manager;
										AppData.MitaDex.DreamApp.ApplicationUserInstance = user;
										
										UIManager.Execute(() => controller.OnUpgradeCodeEntered(true));
									}
									else
									{
										UIManager.Execute(() => controller.OnUpgradeCodeEntered(false));
									}
								}
								catch (Exception ex)
								{
									Log.Debug(ex);
									UIManager.Execute(() => controller.OnUpgradeCodeEntered(false));
								}
								finally
								{
									UIManager.Execute(() => button.Enabled = true);
									UIManager.Execute(() => controller.HideActivityIndicator());
								}
							}
							).ConfigureAwait(false);
						});
					}
				}
			};
		}

		internal static IEnumerable<SettingsRow> BuildTest(ApplicationItem appItem, SettingsViewControllerNew controller)
		{

			return new SettingsRow[] {
			};
		}

		/// <summary>
		/// Row order before grouping is: account row, upgrade row, notification rows, then the
		/// licences row. Rows that come back null are inserted anyway and filtered out below.
		/// </summary>
		internal static List<SettingsRows> BuildSettings(ApplicationItem appItem, SettingsViewControllerNew controller)
		{
			var settings = new List<SettingsRow>();

			var app = AppData.MitaDex.DreamApp;

			if (app != null)
			{
				// Any login, chat or registration flag selects LoginLogoutRow. Otherwise the
				// registration row is used only if some item has the fixed widget id, compared
				// case-insensitively. The list is still empty here, so Insert(0) and Insert(1) put
				// the account row first and the upgrade row second.
				if (app.IsUserRegistrationEnabled || app.IsChatEnabled || app.IsUserLoginEnabled)
				{
					settings.Insert(0, LoginLogoutRow(appItem));
					var upgradeRow = AppUpgradeCodeRow(appItem, controller);
					if (upgradeRow != null)
						settings.Insert(1, upgradeRow);
				}
				else
				{
					if (app.Items.Any((item) => string.Equals(item.WidgetId, "6D2AC617-B4B0-4568-95E5-9B85BBC542EE", StringComparison.OrdinalIgnoreCase)))
					{
						settings.Insert(0, AppRegistrationRow(appItem));
						var upgradeRow = AppUpgradeCodeRow(appItem, controller);
						if (upgradeRow != null)
							settings.Insert(1, upgradeRow);
					}
				}
			}

			// EnablePush counts as true when it is missing or cannot be parsed.
			if (Validation.TryParseBoolDefault(appItem["EnablePush"], true))
			{
				settings.AddRange(BuildNotificationSettings(appItem, controller));
			}

			settings.Add(BuildAcknowledgementsRow(appItem, controller));

			if (settings == null || settings.Count == 0)
				return new List<SettingsRows>();

			// Bind setting rows with grouping
			var settingGroups = settings.Where(item => item != null).GroupBy(item => item.Category ?? String.Empty)
				 .ToList();

			// If the non-null rows fall into a single category, all categories are cleared so the
			// one section has an empty caption. For example, rows only in "ACCOUNT" give one
			// group, and the caption becomes "".
			if (settingGroups.Count == 1)
			{
				foreach (var setting in settings.Where(item => item != null))
					setting.Category = String.Empty;
			}

			// This final grouping ignores case, so "Account" and "ACCOUNT" merge into one section
			// captioned from its first row. The first count used exact-case keys, where those two
			// were separate groups.
			return settings.Where(k => k != null).GroupBy(i => i.Category, StringComparer.OrdinalIgnoreCase).Select((k) =>
			{
				return new SettingsRows()
				{
					Caption = k.FirstOrDefault().Category,
					Settings = k.ToList()
				};
			}).ToList();
		}

		static SettingsRow AddChatRow(ApplicationItem appItem)
		{
			var app = AppData.Services.IApplicationService.CurrentApplication;

			if (app == null) return null;

			if (app.IsChatEnabled || app.ApplicationUserInstance.AccountId != Guid.Empty)
			{
				var result = new SettingsRowSwitch(L.S["Chat"],
							AppData.Services.INotificationService.NotificationsEnabled,
							L.S["ACCOUNT"]);

				if (result != null)
				{
					result.OnChanged = (enabled) =>
					{
					};

					return result;
				}
			}

			return null;
		}

		/// <summary>
		/// A null parentItem gives an empty list. Otherwise client-only children of parentItem are
		/// removed first, and the method returns early with an empty list when there is no
		/// "AppInfo" item.
		/// </summary>
		internal static List<ApplicationItem> BuildOptionMenu(ApplicationItem parentItem)
		{
			if (parentItem == null) return new List<ApplicationItem>();

			parentItem.Children.RemoveAll((i)=>i.IsClientOnly);
			var items = new List<ApplicationItem>();
			var app = AppData.Services.IApplicationService.CurrentApplication;

			var appSettings = AppData.MitaDex.DreamApp.Items.FirstOrDefault(i => i.Widget == "AppInfo");

			if (appSettings != null)
			{
				appSettings.Caption = L.S["Information"];
				items.Add(appSettings);
			}
			else return items;


			// Administration is added for Manager-level users only when the registration widget
			// exists as a non-client-only item, or when user registration or login is enabled.
			if (AppData.Services.IApplicationUserAccountService.HasRequiredAuthorizationLevel(Environment.AuthorizationLevel.Manager))
			{
				if ( app.Items.FirstOrDefault(i => string.Equals(i.WidgetId, "6D2AC617-B4B0-4568-95E5-9B85BBC542EE" , StringComparison.OrdinalIgnoreCase) && ! i.IsClientOnly) != null 
				|| app.IsUserRegistrationEnabled 
				|| app.IsUserLoginEnabled 
				   )
				{
					var users = appSettings.CreateChild(L.S["Administration"], typeof(Widgets.CCAdministrationController));
					users.Widget = "InternalCCRegisteredUsers";
					items.Add(users);
				}
			}

			// An existing non-client-only Settings item is reused. Otherwise a
			// SettingsViewControllerNew child is created under the info item and tagged with the
			// Settings widget id.
			var settings = AppData.MitaDex.DreamApp.Items.FirstOrDefault(i => i.WidgetId != null && (Guid.Parse(i.WidgetId)) == Environment.Widgets.Settings && ! i.IsClientOnly);

			if (settings != null)
			{
				items.Add(settings);
			}
			else
			{
				var settingsItem = appSettings.CreateChild(L.S["Settings"], typeof(SettingsViewControllerNew));
				settingsItem.WidgetId = Environment.Widgets.Settings.ToString();
				items.Add(settingsItem);
			}

			// Boss-level users also get a push message entry, reusing an existing Messages item or
			// creating a MSGController child.
			if (AppData.Services.IApplicationUserAccountService.HasRequiredAuthorizationLevel(Environment.AuthorizationLevel.Boss))
			{
				var pushBroadcastItem = AppData.MitaDex.DreamApp.Items.FirstOrDefault(i => i.WidgetId != null && (Guid.Parse(i.WidgetId)) == Environment.Widgets.Messages && ! i.IsClientOnly);
				if (pushBroadcastItem != null)
				{
					items.Add(pushBroadcastItem);
				}
				else
				{
					pushBroadcastItem = appSettings.CreateChild(L.S["Push messages"], typeof(Widgets.MSGController));
					pushBroadcastItem.WidgetId = Environment.Widgets.Messages.ToString();
					pushBroadcastItem.Widget = "Messages";
					items.Add(pushBroadcastItem);
				}
			}

			// With login or registration enabled, a signed-in user (non-empty AccountId) gets a
			// profile entry; anyone else gets a login item that navigates to the main menu once
			// login completes.
			if (app.IsUserRegistrationEnabled || app.IsUserLoginEnabled)
			{
				if (app.ApplicationUserInstance.AccountId != Guid.Empty)
				{
					var pushBroadcastItem = appSettings.CreateChild(L.S["Your account"], typeof(Widgets.Login.UserProfileController));
					pushBroadcastItem.Widget = "UserProfile";
					items.Add(pushBroadcastItem);
				}
				else
				{
				var login = Pelvedor.Widgets.Login.UserLoginController.CreateLoginControllerApplicationItem(appSettings, L.S["Login"],
				                                                                               null,
				                                                                               null,
				                                                                               app.IsUserRegistrationEnabled,
				                                                                               null,
				                                                                               () =>
				{
					UIManager.NavigateTo(AppData.Services.IApplicationService.CurrentApplication.MainMenu.Id, true, false);
				},
				null);

					items.Add(login);
				}
			}

			return items;
		}

	}
}
