using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.ApplicationItemExtensions under the names that a copy of the framework in this folder gives
	/// them: U sets a custom property and returns the item (AddProperty; the copies hand on item[key] to a
	/// child with it), N reads an argument with a default (GetArgument; the handlers an item carries).
	/// </summary>
	internal static class EDI
	{
		internal static ApplicationItem U(ApplicationItem item, string key, object value)
		{
			return item.AddProperty(key, value);
		}

		internal static T N<T>(ApplicationItem item, string key, T defaultValue)
		{
			return item.GetArgument(key, defaultValue);
		}
	}
}
