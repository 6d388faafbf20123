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
