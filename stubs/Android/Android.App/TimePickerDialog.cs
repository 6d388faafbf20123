// Stand-in for Mono.Android's Android.App.TimePickerDialog: named in a using static only.
using Android.Content;

namespace Android.App
{
	public partial class TimePickerDialog : AlertDialog
	{
		protected TimePickerDialog(Context context) : base(context)
		{
		}
	}
}
