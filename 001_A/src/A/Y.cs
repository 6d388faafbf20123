/*
 * Declares a three-value defaults enum and a settings store that loads, saves, resets and reports
 * changes. Values are read and written by key, optionally together with an application item and a
 * CoffeeEncryption owner. The store also tracks the current user, looks up users by id and lists
 * databases.
 */
using System;
using System.Collections.Generic;
namespace A {
	internal enum DefaultsKind : int {
		Value0 = 0, Value1 = 1, Value2 = 2
	}

	internal interface ISettingsStore {
		bool IsLoaded();
		Dictionary<string, object> GetValues(Pelvedor.ApplicationItem page);
		bool HasChanges();
		/// <summary>
		/// Each overload in turn adds an application item and then a CoffeeEncryption value to the
		/// key and default. The setters follow the same pattern.
		/// </summary>
		object GetValue(string key, object defaultValue);
		object GetValue(string key, object defaultValue, Pelvedor.ApplicationItem page);
		object GetValue(string key, object defaultValue, Pelvedor.ApplicationItem page, CoffeeEncryption owner);
		Pelvedor.DataModel.ApplicationUser GetCurrentUser();
		Pelvedor.DataModel.ApplicationUser GetUser(Guid id);
		/// <summary>
		/// Because the result is a dictionary, each string key maps to exactly one setting.
		/// </summary>
		Dictionary<string, Pelvedor.DataModel.AMUserSetting> GetDatabases();
		void Load();
		void Save();
		void Reset();
		void SetValue(string key, object value);
		void SetValue(string key, object value, Pelvedor.ApplicationItem page);
		void SetValue(string key, object value, Pelvedor.ApplicationItem page, CoffeeEncryption owner);
		void SetCurrentUser(Pelvedor.DataModel.ApplicationUser user);
	}
}
