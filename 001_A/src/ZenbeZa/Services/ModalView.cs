#region		Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Support.V4.App;

using Pelvedor;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.ViewModels;

#endregion

namespace ZenbeZa.Services
{
	[Android.Runtime.Preserve(AllMembers = true)]
	[Registration(typeof(IModalView), RegistrationType.Singleton)]
	internal sealed class ModalView: IModalView
	{
		/// <summary>
		/// Static map from the content fragment's native handle to a weak reference to the dialog
		/// showing it; it is created on first Show and shared by every instance.
		/// </summary>
		private static Dictionary<IntPtr, WeakReference<ModalDialogFragment>> openDialogs;

		public ModalView ()
		{
			//Nothing todo...
		}

		public void CloseAll ()
		{
			if (openDialogs == null || !openDialogs.Count ().Positive ())
				return;

			// Only dialogs still reachable through their weak reference, and with a non-zero
			// native handle, are dismissed; the map is then cleared in full, dropping dead entries
			// too.
			openDialogs
				.Values
				.Where (wr => wr.TryGetTarget (out _))
				.Select (wr => {
					wr.TryGetTarget (out var f);
					return f;
				})
				.ForEach (d => {
					if (d.Handle != IntPtr.Zero)
						d.Dismiss ();
				});

			openDialogs.Clear ();
		}

		public void OpenFragment (AbstractBaseFragment fragment)
		{
			OpenFragment (fragment, default);
		}

		public void OpenFragment (AbstractBaseFragment fragment, ModalViewOptions options)
		{
			Precondition (nameof (fragment), fragment);
			Precondition (nameof (options), options);
			// The fragment is turned into its native form and routed through the object overload,
			// so both paths share the same checks.
			OpenFragment ((object) fragment.ToNativeFragment (), options);
		}

		public void OpenFragment (object fragment)
		{
			OpenFragment (fragment, default);
		}

		public void OpenFragment (object fragment, ModalViewOptions options)
		{
			Precondition (nameof (fragment), fragment);
			Precondition (nameof (options), options);

			OpenFragmentAndroid (fragment as Android.Support.V4.App.Fragment, options);
		}

		private void OpenFragmentAndroid (Android.Support.V4.App.Fragment fragment, ModalViewOptions options)
		{
			var activity = RalnerixCore.CurrentActivity as FragmentActivity;
			// The dialog is attached through this activity's SupportFragmentManager, so any other
			// activity type stops here.
			if (activity == null) throw new InvalidOperationException ("RalnerixCore.CurrentActivity is not an Android.Support.V4.App.FragmentActivity, this may cause many fragment issues");

			fragment.As<IApplicationItemHolder> (h => h.ApplicationItem.CreateFragment ("", ""));

			// Hiding the close button also makes the dialog non-cancelable, and every style except
			// PopUp is shown fullscreen.
			var dialog = new ModalDialogFragment (fragment, activity.SupportFragmentManager) {
				Cancelable =  !options.HideCloseButton,
				IsFullscreen =  options.ModalViewStyle != ModalViewStyle.PopUp,
				HasCloseButton = !options.HideCloseButton
			};

			// Declared as null first so the lambda can refer to itself and unsubscribe, making it
			// run once: it calls OnClose with the dialog, then drops the record.
			Action<ModalDialogFragment> dialogCloseHandler = null;

			dialogCloseHandler = df => {
				dialog.Close -= dialogCloseHandler;
				options.OnClose?.Invoke (df, null);
				Close (fragment, df);
			};

			dialog.Close += dialogCloseHandler;

			// The shown dialog is keyed by the content fragment's handle, so opening the same
			// fragment again replaces the earlier entry.
			Show (fragment, dialog.Show (null));
		}

		public void OpenNotification (string title, string message, string[] buttons, Action<int> result = default ,bool asDialog = false)
		{
			// Null title or message become empty strings.
			Notifications.OpenNotificationAndroid (title ?? string.Empty, message ?? string.Empty, result, buttons, asDialog);
		}

		private void Show (Android.Support.V4.App.Fragment fragment, ModalDialogFragment dialog)
		{
			if (openDialogs == null)
				openDialogs = new Dictionary<IntPtr, WeakReference<ModalDialogFragment>> ();

			openDialogs[fragment.Handle] = new WeakReference<ModalDialogFragment> (dialog);
		}

		private void Close (Android.Support.V4.App.Fragment fragment, ModalDialogFragment dialog)
		{
			if (openDialogs == null)
				return;

			// The entry is removed only if it still points to this dialog, so a newer dialog for
			// the same fragment stays tracked.
			if (Close (fragment) == dialog)
				openDialogs.Remove (fragment.Handle);
		}

		private ModalDialogFragment Close (object fragment)
		{
			return (fragment as Android.Support.V4.App.Fragment).NotDisposed (f =>
				openDialogs.TryGet (f.Handle).NotDisposed (d => {
					d.TryGetTarget (out var df);
					return df;
				}));
		}

		public void CloseFragment (object fragment)
		{
			try {
				// Errors while dismissing are logged, not rethrown.
				Close (fragment)?.NotDisposed (d => d.DismissAllowingStateLoss ());
			} catch(Exception ex) {
				ex.Log ();
			}
		}

		public void CloseFragment (object fragment, Action callback)
		{
			CloseFragment (fragment);
			// The callback runs after the close attempt, even when no dialog was found.
			callback?.WrapCatch ();
		}
	}
}
