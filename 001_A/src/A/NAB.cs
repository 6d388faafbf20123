/*
 * Four members with implicit values C=0, Z=1, H=2 and Y=3, none numbered explicitly.
 */
using System.Net;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using ICredentials = System.Net.ICredentials;
using Size = Android.Util.Size;
using Task = System.Threading.Tasks.Task;

namespace A{
	internal enum NAB
	{
		C,
		Z,
		H,
		Y
	}
}
