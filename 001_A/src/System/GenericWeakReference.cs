namespace System
{
	/// <summary>
	/// A weak reference that hands its target back as T, so a view, context or engine held by a
	/// long-lived object can still be collected.
	/// </summary>
	internal class GenericWeakReference<T> : WeakReference where T : class
	{
		internal GenericWeakReference(T target)
			: base(target)
		{
		}

		/// <summary>
		/// The target, or null once it has been collected or cleared.
		/// </summary>
		internal T TypedTarget
		{
			get { return Target as T; }
			set { Target = value; }
		}
	}
}
