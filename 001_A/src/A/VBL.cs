namespace Pelvedor
{
	/// <summary>
	/// Exists and Add of <see cref="ArgumentStore"/> under the name J that the copies give them; Get is
	/// <see cref="A.VBLExtensions.J{T}"/>, an extension so that J(key, value) stays Add.
	/// </summary>
	internal partial class ArgumentStore
	{
	}
}

namespace A
{
	internal static class VBLExtensions
	{
		internal static T J<T>(this Pelvedor.ArgumentStore store, string key, T defaultValue)
		{
			return store.Get(key, defaultValue);
		}
	}
}
