/*
 * Three members numbered implicitly from zero: C is 0, Z is 1 and H is 2.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor.Services;
using AlertDialog = Android.App.AlertDialog;
using Task = System.Threading.Tasks.Task;

namespace A{
	internal enum RXB
	{
		C,
		Z,
		H
	}
}
