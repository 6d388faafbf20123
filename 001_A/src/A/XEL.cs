using Pelvedor;

namespace A
{
	/// <summary>
	/// Extensions of the framework under the names that copies in this folder call them by: D reads an argument of an
	/// item (<see cref="ApplicationItemExtensions.GetArgument"/>, in the files whose hidden strings are IPC's), Q
	/// combines hash codes (<see cref="HashHelper.CombineHash"/>, in those of OJK).
	/// </summary>
	internal static class XEL
	{
		internal static T D<T>(ApplicationItem item, string key, T defaultValue)
		{
			return ApplicationItemExtensions.GetArgument(item, key, defaultValue);
		}
	}
}
