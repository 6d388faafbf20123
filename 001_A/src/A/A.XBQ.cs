/*
 * Declares a search bar made of a linear layout container, a text input and a search button,
 * together with a handler for text changes and an operation that clears it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Graphics;
using Android.Hardware;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Gms.Common;
using Android.Gms.Gcm;
using Android.Gms.Gcm.Iid;
using Android.Gms.Common.Apis;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Runtime;
using Android.Provider;
using Android.Database;
using System.Data.Common;
using Android.Support.V4.Content;
using Android.Graphics.Pdf;
using Android.Support.V7.Widget;
using System.ComponentModel;
using Android.Graphics.Drawables.Shapes;
using Java.IO;
using A;
using Android.Telephony;

namespace A
{
	internal interface ISearchBar
	{
		LinearLayout Container { get; }
		EditText Input { get; }
		Button SearchButton { get; }
		/// <summary>
		/// Matches the signature of the Android TextChanged event handler, so an implementation can
		/// subscribe it to Input's TextChanged event.
		/// </summary>
		void OnTextChanged(object sender, TextChangedEventArgs e);
		void Clear();
	}
}
