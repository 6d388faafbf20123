using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	/// <summary>
	/// Binds the Java interface com/androidmapsextensions/Circle, a circle on the extended map. Only
	/// the type is bound; nothing here calls its methods.
	/// </summary>
	[Register ("com/androidmapsextensions/Circle", "", "Com.Androidmapsextensions.ICircleInvoker")]
	public interface ICircle : IJavaObject, IDisposable {
	}
}
