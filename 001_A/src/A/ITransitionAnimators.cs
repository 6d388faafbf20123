/*
 * Supplies four NineOldAndroids Animator instances, one in and one out for each of the forward and
 * backward directions.
 */
using Android.OS;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Graphics;
using Android.Annotation;
using Android.Support.V4.Content;
using Android.Webkit;

using Com.NineOldAndroids.Animations;

using Pelvedor;
using Pelvedor.DataModel;

using Java.Interop;
using Java.Lang;

using Java.Util.Concurrent;

using Android.Support.V4.App;
using A;

namespace A
{
	#region interface
	internal interface ITransitionAnimators
		{
			Animator ForwardIn { get; }

			Animator ForwardOut { get; }

			Animator BackwardIn { get; }

			Animator BackwardOut { get; }
		} 
	#endregion
}
