// Part of the app builder's server stand-in (stubs/AppServer): the usage web service (usagewebservice.asmx), which the
// app's PelvedorUsageService calls: devices, app users and their sign-in, chat, push messages and their categories, the
// loyalty card's points and campaigns, and what the apps save. It works on the server's memory (Store); the calls of
// staff are checked against the level of the account signed in on the calling device.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace AppServer
{
	internal sealed class UsageService
	{
		const int Employee = 20;
		const int Manager = 25;
		const int Boss = 30;

		readonly Server server;
		readonly Store store;
		readonly Dictionary<string, Func<Call, Reply>> methods;

		internal UsageService(Server server)
		{
			this.server = server;
			store = server.Store;
			methods = new Dictionary<string, Func<Call, Reply>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "RegisterDevice", RegisterDevice },
				{ "RegisterUser", RegisterUser },
				{ "VerifyAccount", VerifyAccount },
				{ "FinishRegisterUser", FinishRegisterUser },
				{ "Login", Login },
				{ "LogOff", LogOff },
				{ "ChangePassword", ChangePassword },
				{ "ResetPassword", ResetPassword },
				{ "UpdateUserInfo", UpdateUserInfo },
				{ "GetUserInfo", call => UserInfo(call, call.Guid("applicationUserAccountId") ?? call.Guid("applicationUserId")) },
				{ "GetUserAccountInfo", call => UserInfo(call, call.Guid("applicationUserId")) },
				{ "GetRegisteredUsers", GetRegisteredUsers },
				{ "UpdateAuthorizationLevel", UpdateAuthorizationLevel },
				{ "UpgradeUsingUpgradeCode", UpgradeUsingUpgradeCode },
				{ "RequestExportOfApplicationUsersByEmail", RequestExport },
				{ "GetChats", GetChats },
				{ "GetChatMessages", GetChatMessages },
				{ "SendChatMessage", SendChatMessage },
				{ "GetNotificationMessages", GetPushMessages },
				{ "DeletePushMessage", DeletePushMessage },
				{ "SendPushMessage", SendPushMessage },
				{ "SendPushMessageToApplicationUserAccount", SendPushMessage },
				{ "NotificationRegister", NotificationRegister },
				{ "NotificationUnregister", NotificationRegister },
				{ "NotificationGetCategories", NotificationGetCategories },
				{ "NotificationGetSubscriptions", NotificationGetCategories },
				{ "NotificationSubscribeCategory", NotificationSubscribe },
				{ "NotificationUnsubscribeCategory", NotificationSubscribe },
				{ "NotificationGetMessages", NotificationGetMessages },
				{ "NotificationReadMessages", call => Save(call, "ReadMessages") },
				{ "NotificationRegisterGeo", NotificationGeo },
				{ "NotificationUpdateGeo", NotificationGeo },
				{ "GetUserAccountHistory", GetAccountHistory },
				{ "GetAccountHistory", GetAccountHistory },
				{ "UpdateAccount", UpdateAccount },
				{ "GetCampaigns", GetCampaigns },
				{ "CreateCampaign", CreateCampaign },
				{ "RedeemCampaign", RedeemCampaign },
				{ "SaveItemData", call => Save(call, "ItemData") },
				{ "SaveLogs", call => Save(call, "Logs") },
				{ "SaveLikes", call => Save(call, "Likes") },
				{ "SaveAnalytics", call => Save(call, "Analytics") },
			};
		}

		internal Reply Handle(Call call)
		{
			if (!methods.TryGetValue(call.Name ?? string.Empty, out var method))
				return null;
			lock (store.Lock)
			{
				// Every call but the device's own registration comes from a device with a user token; a token that this
				// server does not know (it keeps nothing over a restart) makes the device known again.
				if (!string.Equals(call.Name, "RegisterDevice", StringComparison.OrdinalIgnoreCase) && store.Device(call.Token) == null)
				{
					if (call.Token == Guid.Empty)
						throw new InvalidOperationException(call.Name + " needs a user token.");
					store.Devices[call.Token] = new Device { Token = call.Token, AppId = call.AppId, DeviceId = call.DeviceId };
				}
				return method(call);
			}
		}

		Device Caller(Call call) => store.Device(call.Token);

		int CallerLevel(Call call) => Caller(call)?.Level ?? 0;

		static Reply Denied() => Reply.Result(1, "You are not allowed to do this.");

		#region Devices and app users

		/// <summary>Gives the device its user token for the app: the one it has, or a new one.</summary>
		Reply RegisterDevice(Call call)
		{
			var appId = call.AppId;
			var device = store.Device(call.Token) ?? store.Devices.Values.FirstOrDefault(d => d.AppId == appId && d.DeviceId == call.DeviceId && call.DeviceId.Length > 0);
			if (device == null)
			{
				device = new Device { Token = Guid.NewGuid(), AppId = appId, DeviceId = call.DeviceId };
				store.Devices[device.Token] = device;
				server.Write("device registered: {0} for app {1}", device.Token, appId);
			}
			device.PushToken = call.PushToken;
			return new Reply().Row("Info", "userToken", device.Token, "authorizationLevel", device.Level);
		}

		Reply RegisterUser(Call call)
		{
			var appId = call.AppId;
			var email = (call.Text("email") ?? string.Empty).Trim();
			if (email.Length == 0 || !email.Contains('@'))
				return Reply.Result(4, "The e-mail address is not valid.");
			var account = store.Account(appId, email);
			var password = call.Text("password");
			// With a password the address can be registered once; without one (the older registration) a user registers
			// again on another device and proves it with the code.
			if (account != null && account.Verified && password != null)
				return Reply.Result(2, "This e-mail address is registered already.", "VerificationCode", null);
			int status = account?.Verified == true ? 2 : 0;
			if (account == null)
			{
				account = new Account { AppId = appId, Email = email };
				store.Accounts.Add(account);
			}
			account.Name = call.Text("name");
			account.PhoneNumber = call.Text("phoneNumber") ?? account.PhoneNumber;
			account.Password = password ?? account.Password;
			account.VerificationCode = RandomNumberGenerator.GetInt32(100000, 1000000).ToString(CultureInfo.InvariantCulture);
			account.VerificationAuthorizationCode = Guid.NewGuid();
			server.Write("verification code for {0}: {1}", email, account.VerificationCode);
			// Without a password (the older registration) the code finishes the registration (FinishRegisterUser).
			return Reply.Result(status, null, "AccountId", account.Id, "VerificationAuthorizationCode", account.VerificationAuthorizationCode,
				"VerificationCode", account.VerificationAuthorizationCode);
		}

		/// <summary>The code that the server printed, with the token the app kept, verifies the account and signs it in.</summary>
		Reply VerifyAccount(Call call)
		{
			var account = store.Accounts.FirstOrDefault(a => a.VerificationAuthorizationCode == call.Guid("verificationAuthorizationCode"));
			return Verify(call, account, call.Text("verificationCode"));
		}

		Reply FinishRegisterUser(Call call)
		{
			// The app sends the code as upgradeCode and its token as verificationCode.
			var account = store.Accounts.FirstOrDefault(a => a.VerificationAuthorizationCode == call.Guid("verificationCode"));
			return Verify(call, account, call.Text("upgradeCode"));
		}

		Reply Verify(Call call, Account account, string code)
		{
			if (account == null)
				return Reply.Result(1, "The confirmation code did expire.");
			if (account.VerificationCode == null || account.VerificationCode != (code ?? string.Empty).Trim())
				return Reply.Result(1, "The verification code is not correct.");
			account.Verified = true;
			account.VerificationCode = null;
			Caller(call).Account = account;
			server.Write("account verified: {0}", account.Email);
			return Reply.Result(0, null, "AccountId", account.Id, "AuthorizationLevel", account.Level);
		}

		Reply Login(Call call)
		{
			var account = store.Account(call.AppId, call.Text("email"));
			if (account == null || account.Password == null || account.Password != call.Text("password"))
				return Reply.Result(1, "The e-mail address or password is not correct.", "AccountId", null);
			if (account.Blocked)
				return Reply.Result(3, "This account is blocked.", "AccountId", null);
			if (!account.Verified)
				return Reply.Result(2, "The account is not verified yet.", "AccountId", null, "VerificationAuthorizationCode", account.VerificationAuthorizationCode);
			Caller(call).Account = account;
			server.Write("signed in: {0}", account.Email);
			return Reply.Result(account.PendingPasswordReset ? 4 : 0, null, "AccountId", account.Id, "AuthorizationLevel", account.Level);
		}

		Reply LogOff(Call call)
		{
			var device = Caller(call);
			server.Write("signed out: {0}", device.Account?.Email);
			device.Account = null;
			return Reply.Result(0, null);
		}

		Reply ChangePassword(Call call)
		{
			var account = Caller(call).Account;
			if (account == null || !string.Equals(account.Email, call.Text("email"), StringComparison.OrdinalIgnoreCase) || account.Password != call.Text("oldpassword"))
				return Reply.Result(1, "The current password is not correct.");
			account.Password = call.Text("newpassword");
			account.PendingPasswordReset = false;
			return Reply.Result(0, null);
		}

		/// <summary>Gives the account a new password and prints it (as the e-mail would bring it); the next sign-in asks for a new one.</summary>
		Reply ResetPassword(Call call)
		{
			var account = store.Account(call.AppId, call.Text("email"));
			if (account == null)
				return Reply.Result(1, "There is no account with this e-mail address.");
			var password = RandomNumberGenerator.GetHexString(8, true);
			// Stored as the app sends passwords (its ApplicationUserAccountService.SecurePassword).
			account.Password = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password + "YOUR_PASSWORD_SALT")));
			account.PendingPasswordReset = true;
			server.Write("new password for {0}: {1}", account.Email, password);
			return Reply.Result(0, null);
		}

		Reply UpdateUserInfo(Call call)
		{
			var account = store.Account(call.Guid("applicationUserAccountId")) ?? store.Account(call.Guid("applicationUserId"));
			if (account == null || (Caller(call).Account != account && CallerLevel(call) < Manager))
				return Denied();
			account.Name = call.Text("name") ?? account.Name;
			account.PhoneNumber = call.Text("phonenumber") ?? account.PhoneNumber;
			var email = call.Text("email");
			if (!string.IsNullOrWhiteSpace(email))
				account.Email = email.Trim();
			return Reply.Result(0, null, "AccountId", account.Id);
		}

		/// <summary>An account's details: of the device's own user, or, for staff, of any user of the app.</summary>
		Reply UserInfo(Call call, Guid? id)
		{
			var caller = Caller(call);
			if (id == caller.Token && caller.Account == null)
				return Reply.Result(0, null, "AccountId", Guid.Empty, "AuthorizationLevel", 0, "Value", 0);
			var account = store.Account(id);
			if (account == null)
				return Reply.Result(1, "There is no such user.");
			if (account != caller.Account && caller.Level < Employee)
				return Denied();
			return Reply.Result(0, null, "AccountId", account.Id, "Name", account.Name ?? string.Empty, "Email", account.Email, "PhoneNumber", account.PhoneNumber ?? string.Empty,
				"AuthorizationLevel", account.Level, "Value", account.Points);
		}

		Reply GetRegisteredUsers(Call call)
		{
			if (CallerLevel(call) < Employee)
				return Denied();
			var rows = store.Accounts.Where(a => a.AppId == call.AppId && a.Verified).Select(a => new object[] {
				"Id", a.Id, "Name", a.Name ?? string.Empty, "Email", a.Email, "PhoneNumber", a.PhoneNumber ?? string.Empty, "AuthorizationLevel", a.Level, "AccountValue", a.Points,
				"Created", a.Created });
			return Reply.Result(0, null).Rows("RegisteredUsers", rows.ToList(), "Id", "Name", "Email");
		}

		/// <summary>A manager sets another user's level, up to the manager's own; a user who gave the app's upgrade code sets
		/// his own (the settings ask for the boss level after the code).</summary>
		Reply UpdateAuthorizationLevel(Call call)
		{
			var level = call.Int("authorizationLevel");
			var account = store.Account(call.Guid("targetApplicationUserId"));
			if (account == null)
				return Reply.Result(1, "There is no such user.");
			if (!(account.Upgraded && account == Caller(call).Account) && (CallerLevel(call) < Manager || level > CallerLevel(call) || account.Level > CallerLevel(call)))
				return Denied();
			account.Level = level;
			server.Write("level of {0}: {1}", account.Email, level);
			return Reply.Result(0, null, "AuthorizationLevel", level);
		}

		/// <summary>The app's upgrade code (its Application item's RegisterUpgradeCode) makes the signed-in user a manager.</summary>
		Reply UpgradeUsingUpgradeCode(Call call)
		{
			var app = server.Apps.ById(call.AppId);
			var account = Caller(call).Account;
			var code = app == null ? null : app.Items("Application").Select(item => app.Property(item, "RegisterUpgradeCode")).FirstOrDefault(c => !string.IsNullOrEmpty(c));
			if (account == null || code == null || code != (call.Text("upgradeCode") ?? string.Empty).Trim())
				return new Reply().Row("Result", "StatusCode", 1, "Message", "The code is not valid.");
			account.Level = Math.Max(account.Level, Manager);
			account.Upgraded = true;
			server.Write("upgraded to manager: {0}", account.Email);
			return new Reply().Row("Result", "StatusCode", 0, "Message", string.Empty);
		}

		/// <summary>Sends (prints) the list of the app's users to the manager's e-mail address.</summary>
		Reply RequestExport(Call call)
		{
			var caller = Caller(call);
			if (caller.Level < Manager)
				return Denied();
			var lines = store.Accounts.Where(a => a.AppId == call.AppId).Select(a => string.Join(";", a.Email, a.Name, a.PhoneNumber, a.Level, a.Points));
			server.Write("export of users to {0}:\n{1}", caller.Account.Email, string.Join("\n", lines));
			return Reply.Result(0, null);
		}

		#endregion

		#region Chat

		/// <summary>The user's conversations: one row per other user, with the last message, changed since modified.</summary>
		Reply GetChats(Call call)
		{
			var user = call.Text("userIdentifier");
			var since = call.ULong("modified");
			var mine = store.Chats.Where(m => m.AppId == call.AppId && (m.From == user || m.To == user)).ToList();
			var rows = mine.GroupBy(m => m.From == user ? m.To : m.From)
				.Select(g => g.OrderBy(m => m.Stamp).Last())
				.Where(m => m.Stamp > since)
				.Select(m =>
				{
					var other = m.From == user ? m.To : m.From;
					return new object[] { "Id", other, "TargetUserIdentifier", other, "Name", NameOf(other), "FullName", NameOf(other), "LastMessage", m.Text,
						"LastMessageFrom", m.From, "Modified", m.Sent };
				}).ToList();
			return new Reply().Rows("Chats_" + user, rows, "Id", "TargetUserIdentifier", "Name")
				.Row("Info", "Modified", mine.Select(m => m.Stamp).DefaultIfEmpty(since).Max());
		}

		/// <summary>The messages between two users after modified, a page of count at a time.</summary>
		Reply GetChatMessages(Call call)
		{
			var user = call.Text("userIdentifier");
			var target = call.Text("targetUserIdentifier");
			var since = call.ULong("modified");
			int count = call.Int("count") > 0 ? call.Int("count") : 50;
			var conversation = store.Chats.Where(m => m.AppId == call.AppId && ((m.From == user && m.To == target) || (m.From == target && m.To == user))).OrderBy(m => m.Stamp).ToList();
			var page = conversation.Where(m => m.Stamp > since).Skip(call.Int("page") * count).Take(count).ToList();
			var rows = page.Select(m => new object[] { "Id", m.Id, "UserIdentifier", m.From, "TargetUserIdentifier", m.To, "Name", NameOf(m.From), "Message", m.Text,
				"IsMine", m.From == user, "Created", m.Sent }).ToList();
			return new Reply().Rows($"ChatConversation_{user}_With_{target}", rows, "Id", "UserIdentifier", "Message")
				.Row("Result", "Status", 0, "Modified", page.Select(m => m.Stamp).DefaultIfEmpty(since).Max());
		}

		Reply SendChatMessage(Call call)
		{
			var from = call.Text("userIdentifier");
			var caller = Caller(call);
			if (caller.Account == null || !string.Equals(caller.Account.Id.ToString(), from, StringComparison.OrdinalIgnoreCase))
				return Denied();
			var text = call.Text("message");
			if (string.IsNullOrWhiteSpace(text))
				return Reply.Result(2, "The message is empty.");
			var message = new ChatMessage { AppId = call.AppId, ItemId = call.Guid("applicationItemId"), From = from, To = call.Text("targetUserIdentifier"), Text = text, Stamp = store.Stamp() };
			store.Chats.Add(message);
			server.Write("chat from {0} to {1}: {2}", NameOf(message.From), NameOf(message.To), text);
			return Reply.Result(0, null, "Id", message.Id, "Modified", message.Stamp);
		}

		string NameOf(string userIdentifier)
		{
			var account = store.Account(Call.ToGuid(userIdentifier));
			return account == null ? userIdentifier : account.Name ?? account.Email;
		}

		#endregion

		#region Push messages and notifications

		/// <summary>Staff send a push message to every user or to one; status 2 without the rights, 3 when the app has no messages.</summary>
		Reply SendPushMessage(Call call)
		{
			var caller = Caller(call);
			if (caller.Level < Employee)
				return Reply.Result(2, "You do not have sufficient rights to send a push message.");
			var app = server.Apps.ById(call.AppId);
			if (app == null || app.Items("Messages").Length == 0)
				return Reply.Result(3, "Push notifications are not enabled for this app.");
			var text = call.Text("message");
			if (string.IsNullOrWhiteSpace(text))
				return Reply.Result(2, "The message is empty.");
			Guid? target = null;
			if (call.Guid("targetApplicationUserId") != null)
			{
				var account = store.Account(call.Guid("targetApplicationUserId"));
				if (account == null)
					return Reply.Result(1, "There is no such user.");
				target = account.Id;
			}
			var message = new PushMessage { AppId = call.AppId, Target = target, Message = text, SendDate = call.Date("sendDate") ?? DateTimeOffset.UtcNow,
				SenderName = caller.Account.Name, CreatedOn = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
			store.Pushes.Add(message);
			server.Write("push message {0}: {1}", target == null ? "to all" : "to " + store.Account(target).Email, text);
			return Reply.Result(0, null, "Id", message.Id);
		}

		/// <summary>
		/// The messages for the device's user made or deleted after modified (milliseconds since 1970), newest first, a deleted one
		/// as IsDeleted (not in a full list, modified 0); staff also see the scheduled ones.
		/// </summary>
		Reply GetPushMessages(Call call)
		{
			var device = store.Device(call.Guid("applicationUserId") ?? call.Token) ?? Caller(call);
			var since = call.ULong("modified");
			var rows = Messages(device, since > 0).Where(m => (m.DeletedOn ?? m.CreatedOn) > since && (m.SendDate <= DateTimeOffset.UtcNow || device.Level >= Employee))
				.OrderByDescending(m => m.DeletedOn ?? m.CreatedOn)
				.Select(m => new object[] { "Id", m.Id, "message", m.Message, "Text", m.Message, "SendDate", m.SendDate, "CreatedOn", m.DeletedOn ?? m.CreatedOn,
					"SenderName", m.SenderName ?? string.Empty, "IsPersonal", m.Target != null, "IsDeleted", m.DeletedOn != null }).ToList();
			return new Reply().Rows("NotificationMessages", rows, "Id", "message", "CreatedOn");
		}

		IEnumerable<PushMessage> Messages(Device device, bool deleted = false)
		{
			return store.Pushes.Where(m => m.AppId == device.AppId && (deleted || m.DeletedOn == null) && !device.DeletedMessages.Contains(m.Id) && (m.Target == null || m.Target == device.Account?.Id));
		}

		/// <summary>A user deletes a message from the inbox; a boss deletes a message for everyone.</summary>
		Reply DeletePushMessage(Call call)
		{
			var device = Caller(call);
			var message = Messages(device).FirstOrDefault(m => m.Id == call.Guid("pushMessageId"));
			if (message == null)
				return Reply.Result(1, "There is no such message.");
			if (device.Level >= Boss)
				message.DeletedOn = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			else
				device.DeletedMessages.Add(message.Id);
			return Reply.Result(0, null);
		}

		Reply NotificationRegister(Call call)
		{
			var device = Caller(call);
			device.PushToken = call.Name.Equals("NotificationRegister", StringComparison.OrdinalIgnoreCase) ? call.PushToken : null;
			return Reply.Result(0, null, "Registered", device.PushToken != null);
		}

		/// <summary>The app's notification categories (the MessagesCategories items' "Categories", separated by ||), with the device's choice.</summary>
		Reply NotificationGetCategories(Call call)
		{
			var device = Caller(call);
			var subscribedOnly = call.Name.Equals("NotificationGetSubscriptions", StringComparison.OrdinalIgnoreCase);
			var rows = Categories(device.AppId)
				.Select(c => new { c.Id, c.Name, Subscribed = device.Subscriptions.Contains(c.Id) || (c.Auto && !device.Unsubscribed.Contains(c.Id)), c.Auto })
				.Where(c => !subscribedOnly || c.Subscribed)
				.Select(c => new object[] { "Id", c.Id, "Name", c.Name, "name", c.Name, "IsAutoSubscribe", c.Auto, "Subscribed", c.Subscribed }).ToList();
			return new Reply().Rows(subscribedOnly ? "NotificationSubscriptions" : "NotificationCategories", rows, "Id", "Name");
		}

		Reply NotificationSubscribe(Call call)
		{
			var device = Caller(call);
			var category = Categories(device.AppId).FirstOrDefault(c => c.Id == call.Guid("categoryId"));
			if (category.Name == null)
				return Reply.Result(1, "There is no such category.");
			bool subscribe = call.Name.Equals("NotificationSubscribeCategory", StringComparison.OrdinalIgnoreCase);
			(subscribe ? device.Subscriptions : device.Unsubscribed).Add(category.Id);
			(subscribe ? device.Unsubscribed : device.Subscriptions).Remove(category.Id);
			return Reply.Result(0, null, "Id", category.Id, "Subscribed", subscribe);
		}

		IEnumerable<(Guid Id, string Name, bool Auto)> Categories(Guid appId)
		{
			var app = server.Apps.ById(appId);
			if (app == null)
				yield break;
			foreach (var item in app.Items("MessagesCategories"))
			{
				bool auto = string.Equals(app.Property(item, "IsAutoSubscribe"), "true", StringComparison.OrdinalIgnoreCase);
				foreach (var name in (app.Property(item, "Categories") ?? string.Empty).Split("||", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
					yield return (new Guid(MD5.HashData(Encoding.UTF8.GetBytes(item + "/" + name))), name, auto);
			}
		}

		Reply NotificationGetMessages(Call call)
		{
			var device = Caller(call);
			var since = call.ULong("modified");
			var rows = Messages(device).Where(m => m.CreatedOn > since && m.SendDate <= DateTimeOffset.UtcNow).OrderByDescending(m => m.CreatedOn)
				.Select(m => new object[] { "Id", m.Id, "Ticket", m.CreatedOn, "Message", m.Message, "SendDate", m.SendDate }).ToList();
			return new Reply().Rows("NotificationMessages", rows, "Id", "Ticket", "Message");
		}

		Reply NotificationGeo(Call call)
		{
			var device = Caller(call);
			device.Latitude = double.Parse(call.Text("latitude") ?? "0", CultureInfo.InvariantCulture);
			device.Longitude = double.Parse(call.Text("longitude") ?? "0", CultureInfo.InvariantCulture);
			return Reply.Result(0, null);
		}

		#endregion

		#region Loyalty card

		/// <summary>Staff award (or take back) points; the balance never goes below zero.</summary>
		Reply UpdateAccount(Call call)
		{
			var caller = Caller(call);
			if (caller.Level < Employee)
				return Denied();
			var account = store.Account(call.Guid("customerApplicationUserId"));
			if (account == null)
				return Reply.Result(1, "There is no such user.");
			int value = call.Int("value");
			if (account.Points + value < 0)
				return Reply.Result(2, "The balance is too low.", "Value", account.Points);
			account.Points += value;
			account.History.Add(new HistoryEntry { Value = value, By = caller.Account.Name ?? caller.Account.Email });
			server.Write("points for {0}: {1:+#;-#;0}, balance {2}", account.Email, value, account.Points);
			return Reply.Result(0, null, "Value", account.Points);
		}

		Reply GetAccountHistory(Call call)
		{
			var caller = Caller(call);
			var account = store.Account(call.Guid("customerApplicationUserId"));
			if (account == null)
				return Reply.Result(1, "There is no such user.");
			if (account != caller.Account && caller.Level < Employee)
				return Denied();
			var rows = account.History.OrderByDescending(h => h.Created).Select(h => new object[] { "Id", h.Id, "Value", h.Value, "Campaign", h.Campaign, "CampaignId", h.CampaignId,
				"EmployeeName", h.By, "Created", h.Created, "CreatedOn", h.Created }).ToList();
			return Reply.Result(0, null, "Value", account.Points).Rows("AccountHistory", rows, "Id", "Value", "Campaign");
		}

		Reply CreateCampaign(Call call)
		{
			if (CallerLevel(call) < Manager)
				return Denied();
			var item = call.Guid("applicationItemId") ?? Guid.Empty;
			if (server.Apps.ByItem(item) == null)
				return Reply.Result(1, "There is no such loyalty card.");
			var campaign = new Campaign { ItemId = item, Name = call.Text("name"), ImageId = call.Guid("imageId") ?? Guid.Empty, CampaignType = call.Int("campaignType"),
				CampaignTypeValue = call.Text("campaignTypeValue"), Condition = call.Text("condition"), ValidFrom = call.Date("validFrom"), ValidUntill = call.Date("validUntill"),
				UsageType = call.Int("usageType"), UsageCount = call.Int("usageCount"), Modified = store.Stamp() };
			store.Campaigns.Add(campaign);
			server.Write("campaign created: {0}", campaign.Name);
			return Reply.Result(0, null, "Id", campaign.Id);
		}

		/// <summary>The card's campaigns changed after modified, with how often the device's user redeemed each.</summary>
		Reply GetCampaigns(Call call)
		{
			var item = call.Guid("applicationItemId");
			var since = call.ULong("modified");
			var all = store.Campaigns.Where(c => c.ItemId == item).ToList();
			var rows = all.Where(c => c.Modified > since).Select(c => new object[] { "Id", c.Id, "ApplicationItemId", c.ItemId, "Name", c.Name, "ImageId", c.ImageId,
				"CampaignType", c.CampaignType, "CampaignTypeValue", c.CampaignTypeValue, "Value", Cost(c), "Condition", c.Condition,
				"ValidFrom", c.ValidFrom, "ValidUntill", c.ValidUntill, "UsageType", c.UsageType, "UsageCount", c.UsageCount }).ToList();
			var account = Caller(call).Account;
			var redeemed = all.Select(c => new object[] { "CampaignId", c.Id, "RedeemCount", account == null ? 0 : account.History.Count(h => h.CampaignId == c.Id) }).ToList();
			return new Reply().Rows("Campaigns", rows, "Id", "Name").Rows("RedeemCount", redeemed, "CampaignId", "RedeemCount")
				.Row("Info", "Modified", all.Select(c => c.Modified).DefaultIfEmpty(since).Max());
		}

		/// <summary>Redeems a campaign for a customer (the customer, or staff for the customer): its points are taken from the balance.</summary>
		Reply RedeemCampaign(Call call)
		{
			var caller = Caller(call);
			var account = store.Account(call.Guid("customerApplicationUserId"));
			var campaign = store.Campaigns.FirstOrDefault(c => c.Id == call.Guid("campaignId"));
			if (account == null || campaign == null)
				return Reply.Result(1, "There is no such user or reward.");
			if (account != caller.Account && caller.Level < Employee)
				return Denied();
			var now = DateTimeOffset.UtcNow;
			if ((campaign.ValidFrom != null && now < campaign.ValidFrom) || (campaign.ValidUntill != null && now > campaign.ValidUntill))
				return Reply.Result(3, "This reward is not valid now.", "Value", account.Points);
			if (campaign.UsageCount > 0 && account.History.Count(h => h.CampaignId == campaign.Id) >= campaign.UsageCount)
				return Reply.Result(4, "This reward has been redeemed already.", "Value", account.Points);
			int cost = Cost(campaign);
			if (account.Points < cost)
				return Reply.Result(2, "The balance is too low.", "Value", account.Points);
			account.Points -= cost;
			account.History.Add(new HistoryEntry { Value = -cost, Campaign = campaign.Name, CampaignId = campaign.Id, By = caller.Account?.Name });
			server.Write("reward {0} for {1}, balance {2}", campaign.Name, account.Email, account.Points);
			return Reply.Result(0, null, "Value", account.Points);
		}

		static int Cost(Campaign campaign) => int.TryParse(campaign.CampaignTypeValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var cost) ? Math.Max(cost, 0) : 0;

		#endregion

		/// <summary>Keeps the tables that the app saves (item data, logs, likes, analytics, read messages).</summary>
		Reply Save(Call call, string kind)
		{
			var tables = call.Data.Tables.Cast<DataTable>().Where(t => t.TableName != "Parameters" && t.TableName != "Info").ToList();
			foreach (var table in tables)
				store.Saved.Add(new KeyValuePair<string, DataTable>(kind, table.Copy()));
			server.Write("saved {0}: {1} rows", kind, tables.Sum(t => t.Rows.Count));
			return Reply.Result(0, null);
		}
	}
}
