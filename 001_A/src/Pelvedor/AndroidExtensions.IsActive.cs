using System;

namespace Pelvedor
{
	internal static partial class AndroidExtensions
	{
		/// <summary>
		/// True when the weak reference's target is still there and, for an Android object, not torn down.
		/// </summary>
		internal static bool IsActive<T>(this WeakReference<T> reference) where T : class
		{
			var target = reference.GetTarget();
			var javaObject = target as Java.Lang.Object;
			return target != null && (javaObject == null || !IsDestroyed(javaObject));
		}

		/// <summary>
		/// Lets go of the target: the reference points at nothing from then on.
		/// </summary>
		internal static void Release<T>(this WeakReference<T> reference) where T : class
		{
			reference?.SetTarget(null);
		}

		/// <summary>
		/// The object itself while it is alive; null once it is destroyed.
		/// </summary>
		internal static T NotDestroyed<T>(this T self) where T : Java.Lang.Object
		{
			return IsDestroyed(self) ? null : self;
		}
	}
}
