using System;
using System.Collections.Generic;
using System.Linq;
using MitaDex;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// The account that is signed in to the previewer: its credentials, what kind of user it is,
	/// its LiveView settings and the apps it can open. Current is the user kept on this device
	/// (Load/Save).
	/// </summary>
	internal class AMUser
	{
		const string SettingsPrefix = "amuser.";

		List<ApplicationInfo> applications;

		internal static AMUser Current { get; set; }

		internal AMUser(Guid id, string emailAddress, string password)
		{
			Id = id;
			EmailAddress = emailAddress;
			Password = password;
		}

		internal Guid Id { get; set; }

		internal string EmailAddress { get; set; }

		internal string Password { get; set; }

		internal UserType UserType { get; set; }

		internal bool IsDemoUser { get; set; }

		internal bool IsPelvedorUser { get; set; }

		internal bool IsPelvedorSupporter { get; set; }

		/// <summary>The store's reviewer account: after sign-in its own app is opened instead of the app selection.</summary>
		internal bool IsReviewUser { get; set; }

		internal bool LiveViewEnabled { get; set; }

		internal bool LiveViewAutoConnect { get; set; }

		/// <summary>
		/// Raised when Applications is given a new list.
		/// </summary>
		internal event EventHandler ApplicationsChanged;

		/// <summary>
		/// The apps the user can open; null until the list has been read.
		/// </summary>
		internal List<ApplicationInfo> Applications
		{
			get { return applications; }
			set
			{
				applications = value;
				var handler = ApplicationsChanged;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// True while the user's list of apps has not arrived yet.
		/// </summary>
		internal bool IsLoadingAppList
		{
			get { return applications == null; }
		}

		/// <summary>
		/// The apps the user owns, without the demo apps; empty while the list is loading.
		/// </summary>
		internal List<ApplicationInfo> GetOwnApplications()
		{
			var apps = applications;
			if (apps == null)
			{
				return new List<ApplicationInfo>();
			}
			return apps.Where(app => app.IsOwner && !app.IsDemo).ToList();
		}

		/// <summary>
		/// The user saved on this device, or an anonymous user (empty id) when none was saved.
		/// </summary>
		internal static AMUser Load()
		{
			var user = new AMUser(
				SystemInfo.LoadSetting(SettingsPrefix + "id", string.Empty).DBGuid(),
				SystemInfo.LoadSetting(SettingsPrefix + "email", string.Empty) ?? string.Empty,
				SystemInfo.LoadSetting(SettingsPrefix + "password", string.Empty) ?? string.Empty);

			UserType userType;
			if (Enum.TryParse(SystemInfo.LoadSetting(SettingsPrefix + "usertype", string.Empty), out userType))
			{
				user.UserType = userType;
			}
			user.IsDemoUser = SystemInfo.LoadSetting(SettingsPrefix + "isdemouser", false);
			user.IsPelvedorUser = SystemInfo.LoadSetting(SettingsPrefix + "ispelvedoruser", false);
			user.IsPelvedorSupporter = SystemInfo.LoadSetting(SettingsPrefix + "ispelvedorsupporter", false);
			user.IsReviewUser = SystemInfo.LoadSetting(SettingsPrefix + "isreviewuser", false);
			user.LiveViewEnabled = SystemInfo.LoadSetting(SettingsPrefix + "liveviewenabled", false);
			user.LiveViewAutoConnect = SystemInfo.LoadSetting(SettingsPrefix + "liveviewautoconnect", false);
			return user;
		}

		/// <summary>
		/// Keeps the user on this device for the next start (Load); null forgets the saved user.
		/// </summary>
		internal static void Save(AMUser user)
		{
			if (user == null)
			{
				SystemInfo.ClearSetting(SettingsPrefix + "id", SettingsPrefix + "email", SettingsPrefix + "password", SettingsPrefix + "usertype",
					SettingsPrefix + "isdemouser", SettingsPrefix + "ispelvedoruser", SettingsPrefix + "ispelvedorsupporter", SettingsPrefix + "isreviewuser",
					SettingsPrefix + "liveviewenabled", SettingsPrefix + "liveviewautoconnect");
				return;
			}
			SystemInfo.SaveSetting(SettingsPrefix + "id", user.Id);
			SystemInfo.SaveSetting(SettingsPrefix + "email", user.EmailAddress ?? string.Empty);
			SystemInfo.SaveSetting(SettingsPrefix + "password", user.Password ?? string.Empty);
			SystemInfo.SaveSetting(SettingsPrefix + "usertype", user.UserType.ToString());
			SystemInfo.SaveSetting(SettingsPrefix + "isdemouser", user.IsDemoUser);
			SystemInfo.SaveSetting(SettingsPrefix + "ispelvedoruser", user.IsPelvedorUser);
			SystemInfo.SaveSetting(SettingsPrefix + "ispelvedorsupporter", user.IsPelvedorSupporter);
			SystemInfo.SaveSetting(SettingsPrefix + "isreviewuser", user.IsReviewUser);
			SystemInfo.SaveSetting(SettingsPrefix + "liveviewenabled", user.LiveViewEnabled);
			SystemInfo.SaveSetting(SettingsPrefix + "liveviewautoconnect", user.LiveViewAutoConnect);
		}
	}
}
