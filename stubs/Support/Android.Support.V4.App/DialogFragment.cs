// Stand-in for the support library's Android.Support.V4.App.DialogFragment: a fragment shown in a Dialog of its own.
// Show adds it to the fragment manager without a container; its view goes into the dialog, which is shown while the
// fragment is started. Dismiss (or the dialog closing) removes the fragment again.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Support.V4.App
{
	public partial class DialogFragment : Fragment
	{
		public const int StyleNormal = 0;
		public const int StyleNoTitle = 1;
		public const int StyleNoFrame = 2;
		public const int StyleNoInput = 3;

		bool dismissed;
		bool viewDestroyed;

		public DialogFragment()
		{
		}

		protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Dialog Dialog { get; private set; }

		public int Theme { get; private set; }

		public bool Cancelable { get; set; } = true;

		public bool ShowsDialog { get; set; } = true;

		// The style only frames the dialog's window on a device; the theme is the one the dialog is made with.
		public void SetStyle(int style, int theme)
		{
			if (theme != 0)
				Theme = theme;
		}

		public void Show(FragmentManager manager, string tag)
		{
			dismissed = false;
			manager.BeginTransaction().Add(this, tag).Commit();
		}

		public int Show(FragmentTransaction transaction, string tag)
		{
			dismissed = false;
			transaction.Add(this, tag);
			viewDestroyed = false;
			return transaction.Commit();
		}

		public void Dismiss()
		{
			DismissInternal(false);
		}

		public void DismissAllowingStateLoss()
		{
			DismissInternal(true);
		}

		void DismissInternal(bool allowStateLoss)
		{
			if (dismissed)
				return;
			dismissed = true;
			if (Dialog != null)
			{
				Dialog.Dismiss();
				Dialog = null;
			}
			viewDestroyed = true;
			if (FragmentManager != null)
			{
				FragmentTransaction transaction = FragmentManager.BeginTransaction().Remove(this);
				if (allowStateLoss)
					transaction.CommitAllowingStateLoss();
				else
					transaction.Commit();
			}
		}

		public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			return new Dialog(Activity, Theme);
		}

		public virtual void OnCancel(IDialogInterface dialog)
		{
		}

		public virtual void OnDismiss(IDialogInterface dialog)
		{
			if (!viewDestroyed)
				DismissInternal(true);
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			if (!ShowsDialog)
				return;
			viewDestroyed = false;
			Dialog dialog = OnCreateDialog(savedInstanceState);
			Dialog = dialog;
			if (View != null)
				dialog.SetContentView(View);
			dialog.SetCancelable(Cancelable);
			dialog.CancelEvent += (sender, e) => OnCancel(dialog);
			dialog.DismissEvent += (sender, e) => OnDismiss(dialog);
		}

		public override void OnStart()
		{
			base.OnStart();
			Dialog?.Show();
		}

		public override void OnStop()
		{
			base.OnStop();
			Dialog?.Hide();
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			if (Dialog != null)
			{
				viewDestroyed = true;
				Dialog.Dismiss();
				Dialog = null;
			}
		}
	}
}
