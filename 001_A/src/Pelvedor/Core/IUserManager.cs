/*
 * Contract for the current user and their stored values: login state, logout, load and save, and
 * change tracking. GetValue and SetValue take a key with optional application settings and a
 * CoffeeEncryption scope, and GetValue also needs a default. Users are looked up by Guid or set as
 * current, and GetProperties maps string keys to AMUserSetting.
 */
using System;
using System.Collections.Generic;

using Pelvedor.DataModel;

namespace Pelvedor.Core
{
	internal interface IUserManager
	{
		bool IsLoggedIn();

		Dictionary<string, object> GetUserData(Pelvedor.ApplicationItem settings);

		bool HasChanges();
		object GetValue(string key, object defaultValue);
		object GetValue(string key, object defaultValue, Pelvedor.ApplicationItem settings);
		object GetValue(string key, object defaultValue, Pelvedor.ApplicationItem settings, CoffeeEncryption scope);

		ApplicationUser GetCurrentUser();
		ApplicationUser GetUser(Guid id);

		Dictionary<string, AMUserSetting> GetProperties();

		void Load();
		void Save();
		void Logout();

		void SetValue(string key, object value);
		void SetValue(string key, object value, Pelvedor.ApplicationItem settings);
		void SetValue(string key, object value, Pelvedor.ApplicationItem settings, CoffeeEncryption scope);

		void SetCurrentUser(ApplicationUser user);
	}
}
