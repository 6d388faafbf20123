using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="SystemExtensions"/> under the names that copies of the framework in this folder give its
	/// members: Q and N call a function, action or event when it is set (Dispatch), Q with a list of values
	/// tells whether a value is one of them (In).
	/// </summary>
	internal static class WG
	{
		internal static void N<T>(Action<T> action, T argument)
		{
			SystemExtensions.Dispatch(action, argument);
		}

		internal static TResult Q<T, TResult>(Func<T, TResult> function, T argument)
		{
			return SystemExtensions.Dispatch(function, argument);
		}

		internal static TResult Q<T1, T2, TResult>(Func<T1, T2, TResult> function, T1 argument1, T2 argument2)
		{
			return SystemExtensions.Dispatch(function, argument1, argument2);
		}

		internal static void Q<TEventArgs>(EventHandler handler, object sender, Func<TEventArgs> createEventArgs) where TEventArgs : EventArgs
		{
			SystemExtensions.Dispatch(handler, sender, createEventArgs);
		}

		internal static void Q<TEventArgs>(EventHandler<TEventArgs> handler, object sender, Func<TEventArgs> createEventArgs)
		{
			SystemExtensions.Dispatch(handler, sender, createEventArgs);
		}

		internal static bool Q<T>(T value, params T[] values)
		{
			return SystemExtensions.In(value, values);
		}

		// T with a weak reference: SetTargetOrCreate (the reference, made when missing, now points at the target).
		internal static WeakReference<T> T<T>(WeakReference<T> reference, T target) where T : class => reference.SetTargetOrCreate(target);
	}
}
