/*
 * Declares Q with no arguments, T and U taking an item with U adding an Action callback, X taking
 * a title, message and string options, and four V overloads whose target may carry
 * ModalViewOptions.
 */
using System;
using Android.OS;
using Android.Views;
using IMenui = Android.Views.IMenuItem;
using Android.Widget;
using Environment = Android.OS.Environment;
using File = Java.IO.File;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;
using Pelvedor.Services;
using Interpolator = Android.Views.Animations.Interpolator;
using SimpleTimeZone = Java.Util.SimpleTimeZone;
using Size = Android.Util.Size;
using Task = System.Threading.Tasks.Task;

namespace A{
	internal interface EOC
	{
		void Q();
		void T(object item);
		void U(object item, Action callback);
		/// <summary>
		/// callback and flag have defaults, so callers may omit them; the callback receives an int.
		/// </summary>
		void X(string title, string message, string[] options, Action<int> callback = null, bool flag = false);
		/// <summary>
		/// Arguments typed Pelvedor.ApplicationItem bind to these Pelvedor.ApplicationItem overloads, and other values go to the object
		/// forms.
		/// </summary>
		void V(Pelvedor.ApplicationItem target);
		void V(Pelvedor.ApplicationItem target, ModalViewOptions options);
		void V(object target);
		void V(object target, ModalViewOptions options);
	}
}
