using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.ApplicationItemExtensions under the names that a copy of the framework in this folder gives
	/// them: N reads an argument with a default (GetArgument; the handlers an item carries).
	/// </summary>
	internal static class EDI
	{
		internal static T N<T>(ApplicationItem item, string key, T defaultValue)
		{
			return item.GetArgument(key, defaultValue);
		}
	}
}
