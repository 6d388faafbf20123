namespace System
{
	/// <summary>
	/// Null-safe use of a GenericWeakReference field that may not have been set yet.
	/// </summary>
	internal static class GenericWeakReferenceExtensions
	{
		/// <summary>
		/// The target, or null when there is no reference or its target is gone.
		/// </summary>
		internal static T GetTarget<T>(this GenericWeakReference<T> reference) where T : class
		{
			return reference == null ? null : reference.TypedTarget;
		}

		/// <summary>
		/// Points the reference at target and returns it; when there is no reference yet, a new
		/// one is made. Callers store the result: field = field.SetTargetOrCreate(value).
		/// </summary>
		internal static GenericWeakReference<T> SetTargetOrCreate<T>(this GenericWeakReference<T> reference, T target) where T : class
		{
			if (reference == null)
			{
				return new GenericWeakReference<T>(target);
			}
			reference.TypedTarget = target;
			return reference;
		}

		/// <summary>
		/// The same for a plain WeakReference&lt;T&gt;.
		/// </summary>
		internal static T GetTarget<T>(this WeakReference<T> reference) where T : class
		{
			T target;
			return reference != null && reference.TryGetTarget(out target) ? target : null;
		}

		internal static WeakReference<T> SetTargetOrCreate<T>(this WeakReference<T> reference, T target) where T : class
		{
			if (reference == null)
			{
				return new WeakReference<T>(target);
			}
			reference.SetTarget(target);
			return reference;
		}
	}
}
