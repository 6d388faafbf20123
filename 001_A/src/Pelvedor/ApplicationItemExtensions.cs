using System;
using System.Linq;
using MitaDex;

namespace Pelvedor
{
	internal static class ApplicationItemExtensions
	{
		/// <summary>
		/// Names of the item properties that the list widgets read (see DLListControl, DLDataContainer,
		/// CMSHelper and DataListView).
		/// </summary>
		internal const string ColumnProperty = "Columns";
		internal const string ItemTemplateProperty = "ItemTemplate";
		internal const string FilterExpressionProperty = "FilterExpression";
		internal const string IsSharingEnabledProperty = "IsSharingEnabled";
		internal const string SkipListWithOneItemProperty = "SkipListWithOneItem";

		/// <summary>
		/// Adds an argument to the arguments collection.
		///  </summary>
		/// <param name="instance">The instance to hold the arguments.</param>
		/// <param name="key">The argument to hold.</param>
		/// <param name="value">The value for the argument.</param>
		/// <returns>The instance associated with the argument.</returns>
		internal static ApplicationItem AddArgument(this ApplicationItem instance, string key, object value)
		{
			Arg.NotNull("instance", instance);
			// Overwrites any existing value for the key.
			instance.Arguments[key] = value;
			return instance;
		}

		// Recursively search upwards until it finds the first item that is not client-side only.
		internal static ApplicationItem FindNoneCliendSideAppItem(this ApplicationItem item)
		{
			// Climbs through Parent while the item is client-only. It returns null if every
			// ancestor is client-only, or if the input is null.
			return (item != null && item.IsClientOnly) ? item.Parent.FindNoneCliendSideAppItem() : item;
		}

		/// <summary>
		/// Adds an argument to the arguments collection if the condition is met.
		/// </summary>
		/// <param name="instance">The instance to hold the arguments.</param>
		/// <param name="key">The argument to hold.</param>
		/// <param name="value">The value for the argument.</param>
		/// <param name="condition">The condition to execute on the applicationItem. This should used to determine if the argument should be added.</param>
		/// <returns>The instance associated with the argument.</returns>
		internal static ApplicationItem AddArgumentIf(this ApplicationItem instance, string key, object value, Func<ApplicationItem, bool> condition)
		{
			// A null condition means the argument is never added.
			if (condition != null && condition(instance))
			{
				return instance.AddArgument(key, value);
			}
			return instance;
		}

		/// <summary>
		/// Tests ancestors only, not the instance itself, and stops at the first match.
		/// </summary>
		internal static bool AnyInParentItems(this ApplicationItem instance, Func<ApplicationItem, bool> func)
		{
			Arg.NotNull("instance", instance);
			Arg.NotNull("func", func);
			if (instance.Parent == null)
			{
				return false;
			}
			return func(instance.Parent) || instance.Parent.AnyInParentItems(func);
		}

		internal static bool IsMenu(this ApplicationItem instance)
		{
			return string.Equals(instance.WidgetId, "962C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase) ||
					string.Equals(instance.Widget, "Menu");
		}

		internal static bool IsMainMenu(this ApplicationItem instance)
		{
			// Compares by reference equality against the current main menu. It is false when no
			// app is loaded.
			var mainMenu = AppData.MitaDex.DreamApp?.MainMenu;
			return mainMenu != null && mainMenu == instance;
		}

		/// <summary>
		/// Adds an property to the customProperties collection.
		/// </summary>
		/// <param name="instance">The instance to hold the customPropeties.</param>
		/// <param name="key">The argument to hold.</param>
		/// <param name="value">The value for the argument.</param>
		/// <returns>The instance associated with the custom property.</returns>
		internal static ApplicationItem AddProperty(this ApplicationItem instance, string key, object value)
		{
			Arg.NotNull("instance", instance);
			Arg.NotNullOrWhiteSpace("key", key);
			// The value is stored as its DBString form, and any existing value is overwritten.
			instance[key] = Global.DBString(value);
			return instance;
		}

		/// <summary>
		/// Adds a CustomProperty to the instance if it is not already present in the CustomProperties.
		/// </summary>
		/// <param name="instance">The instance to add the CustomProperty on.</param>
		/// <param name="key">The key of the custom property.</param>
		/// <param name="value">The value to apply.</param>
		/// <param name="overrideNullOrEmptyValue">If set to <c>true</c> and the current value is null or empty then the value will be replaced.</param>
		/// <returns>The instance with the CustomProperty.</returns>
		internal static ApplicationItem AddPropertyIfNotAlreadyPresent(this ApplicationItem instance, string key, object value, bool overrideNullOrEmptyValue = false)
		{
			Arg.NotNull("instance", instance);
			Arg.NotNullOrWhiteSpace("key", key);
			// The key check ignores case. An existing empty value is replaced only when
			// overrideNullOrEmptyValue is true.
			if (!instance.CustomProperties.AllKeys.Contains(key, StringComparer.OrdinalIgnoreCase))
			{
				instance[key] = Global.DBString(value);
			}
			else if (string.IsNullOrEmpty(instance[key]) && overrideNullOrEmptyValue)
			{
				instance[key] = Global.DBString(value);
			}
			return instance;
		}

		/// <summary>
		/// Determines whether the parent is in the path of its parent's (or their's etc..).
		/// </summary>
		/// <param name="startingPoint">The starting point.</param>
		/// <param name="parent">The parent.</param>
		/// <returns><c>true</c> if the path contains the parent, <c>false</c> otherwise.</returns>
		internal static bool HasParentInPath(this ApplicationItem startingPoint, ApplicationItem parent)
		{
			Arg.NotNull("startingPoint", startingPoint);
			Arg.NotNull("parent", parent);
			if (startingPoint.Parent == null)
			{
				return false;
			}
			if (startingPoint.Parent.Id == parent.Id)
			{
				return true;
			}
			if (startingPoint.Parent.ServerId.HasValue && startingPoint.Parent.ServerId.Value == parent.Id)
			{
				return true;
			}
			return startingPoint.Parent.HasParentInPath(parent);
		}

		/// <summary>
		/// Checks upward in the hierarchy and returns whether it contains a user bound lock.
		/// </summary>
		/// <param name="instance">The instance to search on.</param>
		/// <returns>
		///   <c>true</c> if a lock is present in the hierarchy, <c>false</c> otherwise.
		/// </returns>
		internal static bool ContainsUserBoundLockInHierarchy(this ApplicationItem instance)
		{
			if (instance == null)
			{
				return false;
			}
			if (instance.ContentLock != null && instance.ContentLock.IsUserBoundContentLock)
			{
				return true;
			}
			return instance.Parent.ContainsUserBoundLockInHierarchy();
		}

		/// <summary>
		/// Returns the value Arguments within the specified instance or the defaultValue if it does not exist.
		/// </summary>
		/// <typeparam name="T">The Type of the parameter to return.</typeparam>
		/// <param name="instance">The instance to search on.</param>
		/// <param name="key">The key for the argument to return.</param>
		/// <param name="defaultValue">The defaultValue to return if the instance does not contain an Argument with the specified key.</param>
		/// <returns>The value for the argument, formatted accordingly and T converted (if needed) to type T, or the defaultValue if the instance does not contain an argument.</returns>
		internal static T GetArgument<T>(this ApplicationItem instance, string key, T defaultValue = default(T))
		{
			if (instance == null || instance.Arguments == null)
			{
				return defaultValue;
			}
			if (instance.Arguments.ContainsKey(key))
			{
				// Booleans are converted through DBBool so that stored strings such as "true"
				// work. Other types need a direct cast, and a failed cast logs a warning and
				// returns defaultValue.
				if (typeof(T) == typeof(bool))
				{
					return (T)(object)Global.DBBool(instance.Arguments[key]);
				}
				try
				{
					return (T)instance.Arguments[key];
				}
				catch
				{
					Log.Warning("Unable to cast argument to type (in GetArgument extension)");
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// This extension method will return the Id if the ServerId is not set, otherwise the ServerId value will be returned.
		/// </summary>
		/// <param name="instance">The application item containing the Ids.</param>
		/// <returns>The Id to actually be used in server communication.</returns>
		internal static Guid GetServerId(this ApplicationItem instance)
		{
			Arg.NotNull("instance", instance);
			return instance.ServerId.HasValue ? instance.ServerId.Value : instance.Id;
		}

		/// <summary>The CMS list of the item, or of the nearest parent that has one (DataManager.GetCMSList).</summary>
		internal static CMSList GetCMSList(this ApplicationItem instance) => DataManager.GetCMSList(instance);
	}
}
