/*
 * Exposes one event whose args pair an int key with a Java.Lang.Object value for item selection.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using Java.Lang;
using Java.Nio;
using Java.Nio.Channels;

using Android.Support.V4.App;
using Pelvedor;
using A;

namespace A
{
	#region interface
	internal interface IItemSelectable
	{
		event EventHandler<KeyValueEventArgs<int, Java.Lang.Object>> OnItem;
	} 
	#endregion
}
