using System;
using System.Collections.Generic;
using System.Reflection;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// The app's stored settings as scripts see them ("app.settings.name"): reading a name loads
	/// the value stored under it for the current item (null when none), setting it stores it.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal sealed class Settings : IScriptableProperties
	{
		public object GetProperty(string name)
		{
			return AppData.Services.IApplicationSettingsService.LoadValue(name, null);
		}

		public void SetProperty(string name, object value)
		{
			AppData.Services.IApplicationSettingsService.SaveValue(name, value);
		}

		/// <summary>Every name is a setting; values are of any type.</summary>
		public Type GetPropertyType(string name)
		{
			return string.IsNullOrEmpty(name) ? null : typeof(object);
		}

		/// <summary>Settings have no methods.</summary>
		public MethodInfo GetMethod(string name, List<Type> types)
		{
			return null;
		}
	}
}
