/*
 * A navigation controller that plays forward and backward animations through an AZ<Fragment>
 * controller when one is set, and otherwise uses GJJ's plain navigation. Animation start and end
 * events go to the base hooks O, Q and BJ. Which end hook runs depends on the animation id that
 * finished.
 */
namespace A
{
	using System;
	using Android.Support.V4.App;
	
	using Pelvedor;
	using Pelvedor.Core.Navigation;

	sealed class VJJ : GJJ
	{
		#region [ Properties ]
		AZ<Fragment> controller;
		String forwardId;
		String backwardId;
		#endregion

		#region [ Constructors ]
		public VJJ(XJJ host, FragmentManager fragmentManager,
			AZ<Fragment> animationController = null,
			String forwardAnimationId = "forward_animation",
			String backwardAnimationId = "backward_animation"): base(host, fragmentManager)
		{
			ForwardAnimationId = forwardAnimationId;
			BackwardAnimationId = backwardAnimationId;
			ag_ = animationController;
		}
		#endregion

		#region [ Animation ]
		internal String ForwardAnimationId { get { return forwardId; } set { forwardId = value; } }
		internal String BackwardAnimationId { get { return backwardId; } set { backwardId = value; } }

		internal AZ<Fragment> ag_
		{
			get { return controller; }
			set
			{
				// Handlers and the view delegate are detached from the old controller before the
				// new one is attached, so a replaced controller no longer calls back.
				if (controller != null)
				{
					controller.J -= OnAnimationStarting;
					controller.R -= OnAnimationCompleted;
					controller.AnimationViewDelegate = null;
				}
				controller = value;
				if (controller != null)
				{
					controller.J += OnAnimationStarting;
					controller.R += OnAnimationCompleted;
					// Maps an animated fragment to its container view by the Index of the entry
					// that aak finds.
					controller.AnimationViewDelegate = x => FragmentsContainer.Z(aak(x).Index);
				}
			}
		}

		void OnAnimationStarting (Object sender, DataEventArgs<Fragment> e)
		{
			O (aak (e.Data));
		}

		void OnAnimationCompleted (Object sender, DataEventArgs<Fragment> e)
		{
			// Only the forward id leads to Q; any other id, including the backward one, leads to
			// BJ.
			if (QGJ.J<AZ<Fragment>, Boolean> (sender, x => x.AnimationId == ForwardAnimationId))
			{
				Q (e.Data);
				return;
			}
			BJ (e.Data);
		}
		#endregion

		#region [ Navigation ]

		public override void T (Android.Support.V4.App.Fragment fragment, Int32 index, Int32 enterAnimation = -1, Int32 exitAnimation = -1, Boolean option = false, String tag = null)
		{
			QGJ.J<Fragment> (fragment, UXG.I (132523));
			if (controller != null)
			{
				// A fragment that aak does not know yet is recorded in J at index before the
				// forward animation starts.
				if (aak (fragment) == null)
				{
					var transaction = QGJ.J<GJJ.PBJ> (this.J, index, new GJJ.PBJ (fragment, index, enterAnimation, exitAnimation, option, tag), true);
				}
				controller.BJ (ForwardAnimationId, fragment, H);
			}
			else
			{
				base.T (fragment, index, enterAnimation, exitAnimation, option, tag);
			}
		}

		public override Boolean D ()
		{
			// With a controller and a non-zero O, the backward animation plays on O(O - 1) and
			// true is returned; otherwise base.D decides.
			if (ag_ != null && O != 0)
			{
				ag_.BJ (BackwardAnimationId, O (O - 1), H);
			}
			else
			{
				return base.D ();
			}
			return true;
		}
		#endregion
	}
}
