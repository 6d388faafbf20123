// Stand-in for the device's runtime-permission table and its request dialog (part of the ActivityThread
// stand-in): which dangerous permissions the app holds. A request is answered as a user answers the dialog,
// with RequestAnswer (Granted unless a host sets Denied), and posted to the activity's OnRequestPermissionsResult.
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
	public static partial class ActivityThread
	{
		static readonly HashSet<string> grantedPermissions = new HashSet<string>();

		/// <summary>How the permission dialog is answered.</summary>
		public static Permission RequestAnswer { get; set; } = Permission.Granted;

		public static Permission CheckPermission(string permission)
		{
			lock (grantedPermissions)
				return grantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
		}

		/// <summary>Grants or revokes a permission, as the user does in the app's settings.</summary>
		public static void SetPermission(string permission, bool granted)
		{
			lock (grantedPermissions)
			{
				if (granted)
					grantedPermissions.Add(permission);
				else
					grantedPermissions.Remove(permission);
			}
		}

		internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
		{
			new Handler(Looper.MainLooper).Post(() =>
			{
				var results = permissions.Select(p =>
				{
					if (CheckPermission(p) != Permission.Granted && RequestAnswer == Permission.Granted)
						SetPermission(p, true);
					return CheckPermission(p);
				}).ToArray();
				activity.OnRequestPermissionsResult(requestCode, permissions, results);
			});
		}
	}
}
