/*
 * Declares a keyed parameter store. Values are read with a fallback default and written by key,
 * optionally tied to an ApplicationItem view and a CoffeeEncryption scope. Load, Save, Clear and
 * HasChanges manage the stored set. Users can be read or set, and GetAll returns every
 * AMUserSetting keyed by string.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModel;

namespace A
{
	#region interface
	internal interface IApplicationParameters

	{
		bool IsLoaded();


		Dictionary<string, object> GetParameters(Pelvedor.ApplicationItem view);


		bool HasChanges();


		object GetValue
		(
		  string key,

		  object defaultValue
		);


		object GetValue(string key, object defaultValue, Pelvedor.ApplicationItem view);


		object GetValue(string key, object defaultValue, Pelvedor.ApplicationItem view, CoffeeEncryption scope);


		ApplicationUser GetUser();


		ApplicationUser GetUser(Guid userId);


		Dictionary<string, AMUserSetting> GetAll();


		void Load();


		void Save();


		void Clear();


		void SetValue
		(
		  string key,

		  object value
		);


		void SetValue(string key, object value, Pelvedor.ApplicationItem view);


		void SetValue(string key, object value, Pelvedor.ApplicationItem view, CoffeeEncryption scope);


		void SetUser(ApplicationUser user);
	} 
	#endregion
}
