/*
 * Extends QPT with two U overloads that take an HttpListenerContext together with either a string
 * or a JToken. Implementers therefore provide three U methods, counting QPT's U(string).
 */
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Gestures;
using Newtonsoft.Json.Linq;
using Android.App;
using Java.IO;
using Java.Nio;
using Java.Security;
using Java.Security.Cert;
using Javax.Net.Ssl;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace A
{
	interface ZAT : QPT
	{
		bool U(string T, System.Net.HttpListenerContext C);

		bool U(JToken T, System.Net.HttpListenerContext C);
	}
}
