/*
 * A generic one-method contract through which an implementer accepts values of type T.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Concurrent;
using Java.Lang;
using Pelvedor.Helpers;

namespace A
{
	#region interface
	internal interface IDataReceiver<T>
	{
		void Receive(T data);
	}
	#endregion
}
