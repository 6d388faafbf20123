/*
 * One method, Animate, which receives a Pelvedor TransitionInfo.
 */
using Android.Views;
using Pelvedor.Components.Animation.Transition;

namespace A
{
	internal interface NGO
	{
		void Animate(TransitionInfo info);
	}
}
