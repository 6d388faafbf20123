namespace A
{
	/// <summary>
	/// Represents a background thread loading stuff into a shared mutable state.
	/// </summary>
	internal interface IBackgroundLoader<T>
	{
		/// <summary>
		/// Loads data into the shared state object passed in, so callers must coordinate access to
		/// it.
		/// </summary>
		void Load(T state);
	}
}
