using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	/// <summary>
	/// Binds the Java interface com/androidmapsextensions/ClusterOptionsProvider, which gives the look
	/// of a cluster marker. Only the type is bound; nothing here calls its methods.
	/// </summary>
	[Register ("com/androidmapsextensions/ClusterOptionsProvider", "", "Com.Androidmapsextensions.IClusterOptionsProviderInvoker")]
	public interface IClusterOptionsProvider : IJavaObject, IDisposable {
	}
}
