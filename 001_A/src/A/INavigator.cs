/*
 * Moves between pages by URI, home, refresh or back. It also records a referring request held as a
 * property bag, and RemoveReferer clears it.
 */
using Android.Content;
using Android.Database;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using Path = System.IO.Path;
using FileNotFoundException = System.IO.FileNotFoundException;
using Debug = System.Diagnostics.Debug;
using DirectoryInfo = System.IO.DirectoryInfo;
using Pelvedor;

namespace A
{
	internal interface INavigator
	{
		void SetReferer(Pelvedor.PropertyBag request);
		void RemoveReferer();
		
		void Goto(string uri);
		void GoHome();
		void Refresh();
		void GoBack();
	}
}
