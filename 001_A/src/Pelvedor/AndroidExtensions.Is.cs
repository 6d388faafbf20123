using System;

namespace Pelvedor
{
	/// <summary>
	/// Is: runs an action or function on an object only when it is of the given type (and not null),
	/// as `fragment.Is&lt;IAMUpdateable&gt;(f => f.UpdateFromApplicationItem(item))`. The forms without
	/// type arguments take the receiver's own type and only skip null, as NotNull does.
	/// </summary>
	internal static partial class AndroidExtensions
	{
		internal static void Is<T>(this object self, Action<T> action)
		{
			if (self is T target && action != null)
				action(target);
		}

		/// <summary>
		/// False when the object is not a T; otherwise what the predicate says.
		/// </summary>
		internal static bool Is<T>(this object self, Func<T, bool> predicate)
		{
			return self is T target && predicate != null && predicate(target);
		}

		/// <summary>
		/// The function's result when the object is a TSource, else fallback.
		/// </summary>
		internal static TResult Is<TSource, TResult>(this object self, Func<TSource, TResult> func, TResult fallback = default(TResult))
		{
			return self is TSource target && func != null ? func(target) : fallback;
		}

		internal static void Is<T>(this T self, Action<T> action) where T : class
		{
			if (self != null && action != null)
				action(self);
		}

		internal static bool Is<T>(this T self, Func<T, bool> predicate) where T : class
		{
			return self != null && predicate != null && predicate(self);
		}

		internal static TResult Is<T, TResult>(this T self, Func<T, TResult> func, TResult fallback = default(TResult)) where T : class
		{
			return self != null && func != null ? func(self) : fallback;
		}

		/// <summary>
		/// NotNull: runs the action on the object unless it is null.
		/// </summary>
		internal static void NotNull<T>(this T self, Action<T> action) where T : class
		{
			if (self != null && action != null)
				action(self);
		}

		/// <summary>
		/// The function's result for an object that is not null, else fallback.
		/// </summary>
		internal static TResult NotNull<T, TResult>(this T self, Func<T, TResult> func, TResult fallback = default(TResult)) where T : class
		{
			return self != null && func != null ? func(self) : fallback;
		}
	}
}
