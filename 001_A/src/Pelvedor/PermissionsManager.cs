using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Pelvedor
{
	/// <summary>
	/// Checks the Android permissions behind a Permissions value and asks the user for those that are
	/// missing, through the screen given or the current one; the callback hears the answer (on the
	/// main thread when the user was asked). Without a screen to ask from, the answer is the current
	/// state.
	/// </summary>
	internal static class PermissionsManager
	{
		static int nextRequestCode = 0x5000;

		static string[] AndroidPermissions(Permissions permission)
		{
			switch (permission)
			{
				case Permissions.Camera:
				case Permissions.CameraJS:
					return new[] { global::Android.Manifest.Permission.Camera };
				case Permissions.Location:
					return new[] { global::Android.Manifest.Permission.AccessFineLocation, global::Android.Manifest.Permission.AccessCoarseLocation };
				case Permissions.Contacts:
					return new[] { global::Android.Manifest.Permission.ReadContacts, global::Android.Manifest.Permission.WriteContacts };
				case Permissions.Music:
					return new[] { global::Android.Manifest.Permission.ReadExternalStorage };
				case Permissions.Notifications:
					return new[] { global::Android.Manifest.Permission.PostNotifications };
				default:
					return new string[0];
			}
		}

		static bool IsGranted(Context context, string permission)
		{
			return context.CheckSelfPermission(permission) == Permission.Granted;
		}

		static PermissionsResult CurrentState(Permissions permission, Context context)
		{
			var all = AndroidPermissions(permission);
			return new PermissionsResult(permission, all.Where(p => IsGranted(context, p)), all.Where(p => !IsGranted(context, p)));
		}

		internal static bool HasPermission(Permissions permission)
		{
			return CurrentState(permission, Application.Context).AllGranted;
		}

		internal static void CheckPermission(Permissions permission, Action<PermissionsResult> callback, Activity activity = null)
		{
			var context = (Context)activity ?? Application.Context;
			var state = CurrentState(permission, context);
			var screen = (activity ?? UIManager.CurrentActivity) as BaseActivity;
			if (state.AllGranted || screen == null)
			{
				callback?.Invoke(state);
				return;
			}

			int requestCode = System.Threading.Interlocked.Increment(ref nextRequestCode);
			Action<int, string[], Permission[]> answer = null;
			answer = (code, permissions, grants) =>
			{
				if (code != requestCode)
					return;
				screen.OnPermissionsResult -= answer;
				var granted = state.Granted.Concat(permissions.Where((p, i) => grants[i] == Permission.Granted));
				var denied = permissions.Where((p, i) => grants[i] != Permission.Granted);
				callback?.Invoke(new PermissionsResult(permission, granted, denied));
			};
			screen.OnPermissionsResult += answer;
			screen.RequestPermissions(state.Denied.ToArray(), requestCode);
		}

		internal static Task<PermissionsResult> CheckPermissionAsync(Permissions permission, BaseActivity activity = null)
		{
			var answer = new TaskCompletionSource<PermissionsResult>();
			CheckPermission(permission, result => answer.TrySetResult(result), activity);
			return answer.Task;
		}

		/// <summary>
		/// Opens the system screen of the app's settings, where the user can change its permissions.
		/// </summary>
		internal static void DisplayAppPermissionSettings()
		{
			try
			{
				var context = UIManager.CurrentActivity ?? Application.Context;
				var intent = new Intent(global::Android.Provider.Settings.ActionApplicationDetailsSettings, global::Android.Net.Uri.Parse("package:" + context.PackageName));
				if (!(context is Activity))
					intent.AddFlags(ActivityFlags.NewTask);
				context.StartActivity(intent);
			}
			catch (Exception ex)
			{
				Log.Warning("Could not open the app's settings: {0}", ex);
			}
		}
	}
}
