/*
 * A one-method contract that runs an animation described by a TransitionInfo.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace A
{
	#region interface
	internal interface ITransitionAnimatable
	{
		void Animate(Pelvedor.Components.Animation.Transition.TransitionInfo info);
	} 
	#endregion
}
