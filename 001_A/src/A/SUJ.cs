using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Extensions of the framework under the names that copies in this folder call them by (the files whose hidden
	/// strings are BWU's; the arguments tell which): G calls a function or event when it is set
	/// (<see cref="SystemExtensions.Dispatch{TResult}(Func{TResult})"/>), reads a dictionary with a default
	/// (<see cref="DataExtensions.GetOrDefault"/>) or hands an object of the given type to an action
	/// (<see cref="Pelvedor.AndroidExtensions.Is{T}(object, Action{T})"/>).
	/// </summary>
	internal static class SUJ
	{
		internal static TResult G<TResult>(Func<TResult> function)
		{
			return SystemExtensions.Dispatch(function);
		}

		internal static void G<TEventArgs>(EventHandler handler, object sender, Func<TEventArgs> createEventArgs) where TEventArgs : EventArgs
		{
			SystemExtensions.Dispatch(handler, sender, createEventArgs);
		}

		internal static void G<TEventArgs>(EventHandler<TEventArgs> handler, object sender, Func<TEventArgs> createEventArgs)
		{
			SystemExtensions.Dispatch(handler, sender, createEventArgs);
		}

		internal static TValue G<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
		{
			return DataExtensions.GetOrDefault(dictionary, key, defaultValue);
		}

		internal static void G<T>(object self, Action<T> action)
		{
			Pelvedor.AndroidExtensions.Is<T>(self, action);
		}
	}
}
