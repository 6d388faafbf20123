using System;

namespace Pelvedor
{
	/// <summary>
	/// Null-safe raising of events and callbacks: Dispatch calls the delegate when anything is
	/// attached and does nothing (or gives default) when nothing is. The event-argument factory
	/// forms build the arguments only when there is a listener.
	/// </summary>
	internal static class SystemExtensions
	{
		internal static void Dispatch(this Action action)
		{
			if (action != null)
			{
				action();
			}
		}

		internal static void Dispatch<T>(this Action<T> action, T argument)
		{
			if (action != null)
			{
				action(argument);
			}
		}

		internal static void Dispatch<T1, T2>(this Action<T1, T2> action, T1 argument1, T2 argument2)
		{
			if (action != null)
			{
				action(argument1, argument2);
			}
		}

		internal static TResult Dispatch<TResult>(this Func<TResult> function)
		{
			return function != null ? function() : default(TResult);
		}

		internal static TResult Dispatch<T, TResult>(this Func<T, TResult> function, T argument)
		{
			return function != null ? function(argument) : default(TResult);
		}

		internal static TResult Dispatch<T1, T2, TResult>(this Func<T1, T2, TResult> function, T1 argument1, T2 argument2)
		{
			return function != null ? function(argument1, argument2) : default(TResult);
		}

		/// <summary>
		/// Raises the event with e, or EventArgs.Empty when e is left out or null.
		/// </summary>
		internal static void Dispatch(this EventHandler handler, object sender, EventArgs e = null)
		{
			if (handler != null)
			{
				handler(sender, e ?? EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises the event with the arguments that createEventArgs makes, or EventArgs.Empty when it is null
		/// (`Dispatch&lt;EventArgs&gt;(sender, null)`) or makes none.
		/// </summary>
		internal static void Dispatch<TEventArgs>(this EventHandler handler, object sender, Func<TEventArgs> createEventArgs) where TEventArgs : EventArgs
		{
			if (handler != null)
			{
				handler(sender, (EventArgs)createEventArgs?.Invoke() ?? EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises the event without arguments: EventArgs.Empty where the event takes plain EventArgs,
		/// else null (handlers check for either).
		/// </summary>
		internal static void Dispatch<TEventArgs>(this EventHandler<TEventArgs> handler, object sender) where TEventArgs : EventArgs
		{
			if (handler != null)
			{
				handler(sender, EventArgs.Empty as TEventArgs);
			}
		}

		internal static void Dispatch<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs e)
		{
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		internal static void Dispatch<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, Func<TEventArgs> createEventArgs)
		{
			if (handler != null)
			{
				handler(sender, createEventArgs());
			}
		}

		/// <summary>
		/// What Clamp does with a value outside its range.
		/// </summary>
		internal enum ClampType
		{
			/// <summary>Move the value to the nearest bound.</summary>
			Limit,
			/// <summary>Throw ArgumentOutOfRangeException.</summary>
			Exception,
		}

		/// <summary>
		/// The value kept within min..max (both included).
		/// </summary>
		internal static T Clamp<T>(this T value, T min, T max, ClampType type = ClampType.Limit) where T : IComparable<T>
		{
			if (value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0)
			{
				return value;
			}
			if (type == ClampType.Exception)
			{
				throw new ArgumentOutOfRangeException(nameof(value), value, string.Format("Should lie between {0} and {1}.", min, max));
			}
			return value.CompareTo(min) < 0 ? min : max;
		}

		/// <summary>
		/// Whether value equals one of values.
		/// </summary>
		internal static bool In<T>(this T value, params T[] values)
		{
			return values != null && Array.IndexOf(values, value) >= 0;
		}

		/// <summary>
		/// The value, or defaultValue when it is negative (as -1 for "not found").
		/// </summary>
		internal static int DefaultIfNegative(this int value, int defaultValue)
		{
			return value < 0 ? defaultValue : value;
		}
	}
}
