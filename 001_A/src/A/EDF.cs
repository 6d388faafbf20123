/*
 * Declares one event whose arguments pair an int key with a Java.Lang.Object.
 */
using System;
using Android.Content;
using Android.Views;
using Pelvedor;

namespace A
{
	interface EDF
	{
		event EventHandler<KeyValueEventArgs<int, Java.Lang.Object>> OnItem;
	}
}
