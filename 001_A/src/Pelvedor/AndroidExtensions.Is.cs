using System;
using System.Reflection;
using Android.Views;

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

		/// <summary>
		/// The value, or defaultValue when it is null.
		/// </summary>
		internal static T Default<T>(this T value, T defaultValue) where T : class
		{
			return value ?? defaultValue;
		}

		/// <summary>
		/// Runs the action after the view's next layout that changes its bounds; with once false, after
		/// every such layout.
		/// </summary>
		internal static void OnLayout(this View self, Action action, bool once = true)
		{
			if (self == null || action == null)
				return;
			EventHandler<View.LayoutChangeEventArgs> handler = null;
			handler = (sender, e) =>
			{
				if (once)
					self.LayoutChange -= handler;
				action();
			};
			self.LayoutChange += handler;
		}

		/// <summary>
		/// Takes every handler off the object's events (the delegate fields behind them, on its class and
		/// its bases), so that nothing it raises later reaches a screen that has closed. With a name, only that event.
		/// </summary>
		internal static void UnwireEvents(this object self, string eventName = null)
		{
			if (self == null)
				return;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var type = self.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (var e in type.GetEvents(flags))
				{
					if (!string.IsNullOrEmpty(eventName) && e.Name != eventName)
						continue;
					var field = type.GetField(e.Name, flags);
					if (field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
						field.SetValue(self, null);
				}
			}
		}

		/// <summary>
		/// Adds the views to the group in order (null ones are skipped) and returns the group.
		/// </summary>
		internal static TGroup AddViews<TGroup>(this TGroup self, params View[] views) where TGroup : ViewGroup
		{
			foreach (var view in views)
			{
				if (view != null)
					self.AddView(view);
			}
			return self;
		}

		/// <summary>
		/// The bytes that the drawable's bitmap takes, as the drawable caches count their budget; 0 for a
		/// drawable that holds no bitmap, or a recycled one.
		/// </summary>
		internal static int Memory(this global::Android.Graphics.Drawables.Drawable self)
		{
			var bitmap = (self as global::Android.Graphics.Drawables.BitmapDrawable)?.Bitmap;
			return bitmap == null || bitmap.IsRecycled ? 0 : bitmap.ByteCount;
		}
	}
}
