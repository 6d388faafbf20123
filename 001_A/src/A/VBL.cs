namespace Pelvedor
{
	/// <summary>
	/// An empty piece of <see cref="ArgumentStore"/>; Get under the name J that the copies give it is
	/// <see cref="A.VBLExtensions.J{T}"/>, an extension.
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
