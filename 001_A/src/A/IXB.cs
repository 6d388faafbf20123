/*
 * Three-value enumeration in which C, Z and H are implicitly 0, 1 and 2.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor.Services;
using AlertDialog = Android.App.AlertDialog;
using Task = System.Threading.Tasks.Task;

namespace A{
	internal enum IXB
	{
		C,
		Z,
		H
	}
}
