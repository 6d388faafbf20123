/*
 * Five-member enum numbered 0 to 4; default(XKW) is I, and casting any other int gives an unnamed
 * value.
 */
using Android.Content;
using Android.Gms.Iid;
using Android.Graphics;
using Android.Hardware;
using Android.Provider;
using Android.Views;
using Pelvedor;
using Pelvedor.Services;
using ICSharpCode.SharpZipLib.Zip;
using Java.Net;
using Java.Util;
using Org.Json;
using System.Xml.Serialization;
namespace A {
	internal enum XKW {
		I, W, V, J, Q
	}
}
