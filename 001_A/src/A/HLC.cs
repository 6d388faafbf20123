/*
 * Generic delegate that produces a value of type C from any System.Object input.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor.Services;
using AlertDialog = Android.App.AlertDialog;
using Task = System.Threading.Tasks.Task;

namespace A{
	internal delegate C HLC<C>(Object input);
}
