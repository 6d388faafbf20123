using System;

namespace Pelvedor
{
	/// <summary>
	/// Null-safe and type-safe calls on any object: NotNull runs the delegate only on an object that is
	/// there, Is only on one of the given type; both give default otherwise. Default gives the fallback
	/// for a null.
	/// </summary>
	internal static class ObjectExtensions
	{
		internal static void NotNull<T>(this T self, Action<T> action) where T : class
		{
			if (self != null)
			{
				action(self);
			}
		}

		internal static TResult NotNull<T, TResult>(this T self, Func<T, TResult> func) where T : class
		{
			return self != null ? func(self) : default(TResult);
		}

		internal static void Is<T>(this object self, Action<T> action)
		{
			if (self is T)
			{
				action((T)self);
			}
		}

		internal static TResult Is<T, TResult>(this object self, Func<T, TResult> func)
		{
			return self is T ? func((T)self) : default(TResult);
		}

		/// <summary>
		/// The form whose type comes from the object itself: x.Is(o => o.Member).
		/// </summary>
		internal static TResult Is<T, TResult>(this T self, Func<T, TResult> func)
		{
			return self != null ? func(self) : default(TResult);
		}

		internal static T Default<T>(this T self, T fallback) where T : class
		{
			return self ?? fallback;
		}
	}
}
