using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;

namespace Pelvedor
{
	/// <summary>
	/// Runtime permissions (Android 6 and later): checks whether the app holds the permissions of a
	/// feature and, when not, asks the user through the current screen. The answer comes back through
	/// <see cref="BaseActivity"/>'s OnRequestPermissionsResult.
	/// </summary>
	internal static class PermissionsManager
	{
		private static readonly object sync = new object();
		private static readonly Dictionary<int, Action<string[], Permission[]>> pending = new Dictionary<int, Action<string[], Permission[]>>();
		private static int nextRequestCode = 0x5000;

		/// <summary>
		/// The Android permissions that a feature needs; notifications need none before Android 13.
		/// </summary>
		internal static string[] AndroidPermissions(Permissions permission)
		{
			switch (permission)
			{
				case Permissions.Camera:
					return new[] { "android.permission.CAMERA" };
				case Permissions.CameraJS:
					return new[] { "android.permission.CAMERA", "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE" };
				case Permissions.Contacts:
					return new[] { "android.permission.READ_CONTACTS", "android.permission.WRITE_CONTACTS" };
				case Permissions.Location:
					return new[] { "android.permission.ACCESS_FINE_LOCATION", "android.permission.ACCESS_COARSE_LOCATION" };
				case Permissions.Music:
					return new[] { "android.permission.READ_EXTERNAL_STORAGE" };
				default:
					return new string[0];
			}
		}

		private static bool IsGranted(string androidPermission)
		{
			return Application.Context.CheckSelfPermission(androidPermission) == Permission.Granted;
		}

		private static PermissionsResult CurrentResult(Permissions permission)
		{
			return new PermissionsResult(permission, AndroidPermissions(permission).ToDictionary(p => p, IsGranted));
		}

		internal static bool HasPermission(Permissions permission)
		{
			return CurrentResult(permission).AllGranted;
		}

		/// <summary>
		/// Calls back with the result: at once when all is granted, else after the user answered. Without a
		/// screen to ask on, the current (not granted) state is the answer.
		/// </summary>
		internal static void CheckPermission(Permissions permission, Action<PermissionsResult> callback, BaseActivity activity = null)
		{
			PermissionsResult current = CurrentResult(permission);
			BaseActivity asker = activity ?? UIManager.CurrentActivity as BaseActivity;
			if (current.AllGranted || asker == null)
			{
				if (!current.AllGranted)
					Log.Warning("No screen to ask for the {0} permission.", permission);
				callback?.Invoke(current);
				return;
			}

			string[] missing = current.Grants.Where(kvp => !kvp.Value).Select(kvp => kvp.Key).ToArray();
			int requestCode;
			lock (sync)
			{
				requestCode = nextRequestCode++;
				pending[requestCode] = (names, results) =>
				{
					var grants = current.Grants.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
					for (int i = 0; i < names.Length && i < results.Length; i++)
						grants[names[i]] = results[i] == Permission.Granted;
					callback?.Invoke(new PermissionsResult(permission, grants));
				};
			}
			asker.RunOnUiThread(() => asker.RequestPermissions(missing, requestCode));
		}

		internal static Task<PermissionsResult> CheckPermissionAsync(Permissions permission, BaseActivity activity = null)
		{
			var completion = new TaskCompletionSource<PermissionsResult>();
			CheckPermission(permission, completion.SetResult, activity);
			return completion.Task;
		}

		/// <summary>
		/// Hands the user's answer to the check that asked; false when the request code is not one of ours.
		/// </summary>
		internal static bool OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			Action<string[], Permission[]> done;
			lock (sync)
			{
				if (!pending.TryGetValue(requestCode, out done))
					return false;
				pending.Remove(requestCode);
			}
			done(permissions, grantResults);
			return true;
		}

		/// <summary>
		/// Opens the system's settings screen of this app, where the user grants or revokes permissions.
		/// </summary>
		internal static void DisplayAppPermissionSettings()
		{
			var context = Application.Context;
			var intent = new global::Android.Content.Intent(global::Android.Provider.Settings.ActionApplicationDetailsSettings,
				global::Android.Net.Uri.Parse("package:" + context.PackageName));
			intent.AddFlags(global::Android.Content.ActivityFlags.NewTask);
			context.StartActivity(intent);
		}
	}
}
