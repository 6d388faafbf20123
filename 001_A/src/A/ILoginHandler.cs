/*
 * Declares checks on whether an ApplicationItem view needs login, optionally showing it, and tries
 * navigation to the view with or without animation.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

using Pelvedor.DataModel;
using Pelvedor.Services;

using Java.Interop;
using Java.Text;

using Java.Util;
using System.Security.Cryptography;
using A;

namespace A
{
	#region interface
	internal interface ILoginHandler
	{
		bool RequiresLogin(Pelvedor.ApplicationItem view, bool showLogin);

		bool TryNavigate(Pelvedor.ApplicationItem view, bool animated);
	} 
	#endregion
}
