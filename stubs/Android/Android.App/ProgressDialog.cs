// Stand-in for Mono.Android's Android.App.ProgressDialog: a dialog with a message and a spinner.
using Android.Content;

namespace Android.App
{
	public partial class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context)
		{
		}

		public bool Indeterminate { get; set; }

		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
		{
			var dialog = new ProgressDialog(context);
			dialog.SetTitle(title);
			dialog.SetMessage(message);
			dialog.Indeterminate = indeterminate;
			dialog.Show();
			return dialog;
		}
	}
}
