/*
 * Builds a flip transition out of four rotationY animators. Each outgoing animator turns a view
 * from face-on to edge-on. Each incoming animator waits one Duration and then turns the next view
 * from edge-on back to face-on. The constructor stores the duration and then calls Init, which
 * configures each animator through its own setup method. The animators can only be read from
 * outside.
 */
using Java.Lang.Reflect;
using Android.Runtime;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using AOSViews = Android.Support.V4.View;
using Pelvedor;

using Com.NineOldAndroids.Animations;

namespace A
{
	///-------------------------------------------------------------------------------------------------
	/// <summary>   flip page transformer. </summary>
	///-------------------------------------------------------------------------------------------------
	sealed partial class TLT : HLT
	{
		private int duration;
		Animator forwardin;
		Animator forwardout;
		Animator backwardin;
		Animator backwardout;

		internal TLT (int duration = 250) : base ()
		{
			// This assignment must come before Init, because every setup method reads Duration for
			// both the length and the start delay. With the default of 250, the outgoing animators
			// run from 0 to 250 ms and the incoming ones from 250 to 500 ms.
			Duration = duration;
			Init ();
		}

		public int Duration { get => duration; private set => duration = value; }

		public Animator ForwardIn { get => forwardin; private set => forwardin = value; }

		public Animator ForwardOut { get => forwardout; private set => forwardout = value; }

		public Animator BackwardIn { get => backwardin; private set => backwardin = value; }

		public Animator BackwardOut { get => backwardout; private set => backwardout = value; }

		/// <summary>
		/// Builds the four animators, each set up by its method below (as RotationYAnimation.Initialize).
		/// </summary>
		void Init ()
		{
			ForwardIn = new ObjectAnimator ().With<ObjectAnimator> (Init);
			ForwardOut = new ObjectAnimator ().With<ObjectAnimator> (init2);
			BackwardIn = new ObjectAnimator ().With<ObjectAnimator> (init3);
			BackwardOut = new ObjectAnimator ().With<ObjectAnimator> (init4);
		}

		/// <summary>
		/// This is the forward incoming half. It turns from -90 to 0, slowing down as it goes, and
		/// its start delay holds it back until ForwardOut has reached 90.
		/// </summary>
		void Init (Com.NineOldAndroids.Animations.ObjectAnimator animation)
		{
			animation.PropertyName = "rotationY";
			animation.SetFloatValues (-90f, 0f);
			animation.SetDuration (Duration);
			animation.SetInterpolator (new Android.Views.Animations.DecelerateInterpolator ());
			animation.StartDelay = Duration;
		}

		void init2 (Com.NineOldAndroids.Animations.ObjectAnimator animation)
		{
			animation.PropertyName = "rotationY";
			animation.SetFloatValues (0f, 90f);
			animation.SetDuration (Duration);
			animation.SetInterpolator (new
					Android.Views.Animations.AccelerateInterpolator ());
		}

		/// <summary>
		/// This mirrors Init from the other side. It turns from 90 to 0 and is delayed one Duration
		/// so that it follows BackwardOut, which ends at -90.
		/// </summary>
		void init3 (Com.NineOldAndroids.Animations.ObjectAnimator animation)
		{
			animation.PropertyName = "rotationY";
			animation.SetFloatValues (90f, 0f);
			animation.SetDuration (Duration);
			animation.SetInterpolator (new Android.Views.Animations.DecelerateInterpolator ());
			animation.StartDelay = Duration;
		}

		void init4 (Com.NineOldAndroids.Animations.ObjectAnimator animation)
		{
			animation.PropertyName = "rotationY";
			animation.SetFloatValues (0f, -90f);
			animation.SetDuration (Duration);
			animation.SetInterpolator (new Android.Views.Animations.AccelerateInterpolator ());
		}
	}
}
