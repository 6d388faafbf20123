/*
 * Names text alignment as start, center or end. Start is zero and so the default value.
 */
using System;
using Android.App;
using Android.Content;
using Android.Database.Sqlite;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Widget;
using AndroidApplication = Android.App.Application;
using Debug = System.Diagnostics.Debug;
using Environment = System.Environment;

namespace A
{
	internal enum TextAlignmentMode : int {
		Start,
		Center,
		End,
	}
}
