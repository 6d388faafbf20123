using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using MitaDex;

namespace Pelvedor.DataModel
{
	using Task = System.Threading.Tasks.Task;

	/// <summary>
	/// The user of the running app: who it is (Id, Token) and what its account on the server says
	/// (name, e-mail, authorization level). The settings service keeps it between runs; Update
	/// reads the account again from the server.
	/// </summary>
	[Serializable]
	internal partial class ApplicationUser
	{
		public ApplicationUser()
		{
			UserGroups = new List<Guid>();
			Tokens = new Dictionary<string, string>();
		}

		public Guid Id { get; set; }

		/// <summary>
		/// The app's user token as the server handed it out.
		/// </summary>
		public string Token { get; set; }

		public Guid AccountId { get; set; }

		public string EmailAddress { get; set; }

		public string FullName { get; set; }

		public string PhoneNumber { get; set; }

		public string AgeGroup { get; set; }

		public string Gender { get; set; }

		/// <summary>
		/// One of Environment.AuthorizationLevel; 0 is not logged in.
		/// </summary>
		public int AuthorizationLevel { get; set; }

		public List<Guid> UserGroups { get; set; }

		/// <summary>
		/// Access tokens of other services, by name (e.g. "FacebookAccessToken").
		/// </summary>
		public Dictionary<string, string> Tokens { get; set; }

		/// <summary>
		/// Whether the account logged in with e-mail and password (the app's own user list) rather
		/// than through an outside provider.
		/// </summary>
		public bool IsCMSUser { get; set; }

		/// <summary>
		/// The outside login provider the account logged in with; null for CMS users.
		/// </summary>
		public Pelvedor.Services.ApplicationUserAccountLoginProvider Provider { get; set; }

		/// <summary>
		/// No account is linked to this user, so a login is needed before it is authorized.
		/// </summary>
		internal bool RequiresLogin
		{
			get { return AccountId == Guid.Empty; }
		}

		[field: NonSerialized]
		internal event EventHandler ApplicationUserDidUpdate;

		[field: NonSerialized]
		internal event EventHandler ApplicationUserChanged;

		[field: NonSerialized]
		internal event EventHandler Changed;

		internal Environment.AuthorizationLevel Level
		{
			get { return (Environment.AuthorizationLevel)AuthorizationLevel; }
		}

		internal string LevelAsString
		{
			get { return Level.ToString(); }
		}

		/// <summary>
		/// Whether the user has at least the given level; the levels are ordered by their value.
		/// </summary>
		internal bool IsInRole(Environment.AuthorizationLevel level)
		{
			return AuthorizationLevel >= (int)level;
		}

		internal bool HasAuthorizationLevel(Environment.AuthorizationLevel level)
		{
			return IsInRole(level);
		}

		internal bool IsBoss
		{
			get { return IsInRole(Environment.AuthorizationLevel.Boss); }
		}

		/// <summary>
		/// Forgets the account: the user is not logged in any more, but keeps its Id and Token.
		/// </summary>
		internal void SignOut()
		{
			AccountId = Guid.Empty;
			AuthorizationLevel = (int)Environment.AuthorizationLevel.Unauthorized;
			EmailAddress = string.Empty;
			FullName = string.Empty;
			PhoneNumber = string.Empty;
			AgeGroup = string.Empty;
			Gender = string.Empty;
			UserGroups = new List<Guid>();
			Tokens = new Dictionary<string, string>();
			OnChanged();
		}

		/// <summary>
		/// Reads the user's account of the current app from the server (GetUserAccountInfo), takes over
		/// the values it returns and keeps the user in the app's settings. ApplicationUserDidUpdate follows a successful read;
		/// Changed and ApplicationUserChanged follow when a value differs.
		/// </summary>
		internal Task Update()
		{
			return Task.Run(() => Reload());
		}

		internal Task Refresh()
		{
			return Update();
		}

		internal Task RefreshAsync()
		{
			return Update();
		}

		internal Task SynchronizeAsync()
		{
			return Update();
		}

		internal async Task<ApplicationUser> ReloadAsync()
		{
			await Update().ConfigureAwait(false);
			return this;
		}

		internal Task<ApplicationUser> GetApplicationUserAsync()
		{
			return ReloadAsync();
		}

		bool Reload()
		{
			var application = AppData.Services.IApplicationService.CurrentApplication;
			var usageService = AppData.Services.IPelvedorUsageService;
			if (application == null || usageService == null || Id == Guid.Empty)
			{
				return false;
			}

			DataSet data;
			try
			{
				data = usageService.GetUserAccountInfo(application.Id, Id);
			}
			catch (Exception ex)
			{
				Log.Warning(ex);
				return false;
			}
			if (data == null || !data.Tables.Contains("Result"))
			{
				return false;
			}

			var result = data.Tables["Result"];
			if (result.FirstField("Status").DBInt() != 0)
			{
				Log.Warning("The account of user {0} could not be read: {1}", Id, result.FirstField("Message").DBString());
				return false;
			}

			bool changed = false;
			changed |= Take(result, "Name", FullName, value => FullName = value);
			changed |= Take(result, "Email", EmailAddress, value => EmailAddress = value);
			changed |= Take(result, "PhoneNumber", PhoneNumber, value => PhoneNumber = value);
			changed |= Take(result, "AgeGroup", AgeGroup, value => AgeGroup = value);
			changed |= Take(result, "Gender", Gender, value => Gender = value);
			var level = result.FirstField("AuthorizationLevel");
			if (level != null && level.DBInt() != AuthorizationLevel)
			{
				AuthorizationLevel = level.DBInt();
				changed = true;
			}
			var accountId = result.FirstField("AccountId");
			if (accountId != null && accountId.DBGuid() != AccountId)
			{
				AccountId = accountId.DBGuid();
				changed = true;
			}

			if (changed)
			{
				OnChanged();
			}
			// The app's settings keep the user as the server has it (the locks read it from there).
			AppData.Services.IApplicationSettingsService.SaveApplicationUser(this);
			var didUpdate = ApplicationUserDidUpdate;
			if (didUpdate != null)
			{
				didUpdate(this, EventArgs.Empty);
			}
			return true;
		}

		/// <summary>
		/// Takes the column's text when the result has the column; true when that changed the value.
		/// </summary>
		static bool Take(DataTable result, string column, string current, Action<string> set)
		{
			var value = result.FirstField(column);
			if (value == null || string.Equals(value.DBString(), current ?? string.Empty, StringComparison.Ordinal))
			{
				return false;
			}
			set(value.DBString());
			return true;
		}

		void OnChanged()
		{
			var changed = Changed;
			if (changed != null)
			{
				changed(this, EventArgs.Empty);
			}
			var userChanged = ApplicationUserChanged;
			if (userChanged != null)
			{
				userChanged(this, EventArgs.Empty);
			}
		}
	}
}
