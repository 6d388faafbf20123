/*
 * Exposes four read-only NineOldAndroids Animators, paired as forward and backward, each with an
 * in and an out.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.NineOldAndroids.Animations;

namespace A
{
	internal interface HLT
	{
		Animator ForwardIn {
			get;
		}
		Animator ForwardOut {
			get;
		}
		Animator BackwardIn {
			get;
		}
		Animator BackwardOut {
			get;
		}

	}
}
