/*
 * Extends the QQQ navigator so that navigating forward or back first plays an animation through an
 * optional IAnimator<Fragment>. U records the fragment in Z when aal doesn't know it yet and then
 * plays the forward id. O plays the backward id on the entry at D - 1. The animator's start event
 * passes the fragment's entry to D. Its end event calls X after a forward animation and ZQ after
 * any other. With no animator, U and O fall back to the base QQQ behavior.
 */
namespace A
{
	using System;
	using System.Collections.Generic;

	using Android.Support.V4.App;

	using Pelvedor;
	using Pelvedor.Core.Navigation;
	using Pelvedor.Components.Animation;
	using Pelvedor.Core.Extensibility;

	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Android.Content;

	internal sealed class CQQ : QQQ
	{
		private IAnimator<Fragment> animator;

		private string forwardAnimationId;
		private string backwardAnimationId;

		public CQQ(PQQ container, FragmentManager fragmentManager, IAnimator<Fragment> animator = null, string forwardAnimationId = "forward_animation", string backwardAnimationId = "backward_animation") : base(container, fragmentManager)
		{
			ForwardAnimationId = forwardAnimationId;
			BackwardAnimationId = backwardAnimationId;

			FragmentAnimator = animator;
		}

		internal string ForwardAnimationId
		{
			get
			{
				return forwardAnimationId;
			}
			set
			{
				forwardAnimationId = value;
			}
		}

		internal string BackwardAnimationId
		{
			get
			{
				return backwardAnimationId;
			}
			set
			{
				backwardAnimationId = value;
			}
		}

		internal IAnimator<Fragment> FragmentAnimator
		{
			get
			{
				return animator;
			}
			set
			{
				// The previous animator is detached first, so it stops routing events and view
				// lookups to this navigator.
				if (animator != null)
				{
					animator.Z -= OnAnimationStarted;
					animator.G -= OnAnimationEnded;
					animator.AnimationViewDelegate = null;
				}

				animator = value;

				if (animator != null)
				{
					animator.Z += OnAnimationStarted;
					animator.G += OnAnimationEnded;
					// The animator calls this delegate to find which container view to animate for
					// a given fragment.
					animator.AnimationViewDelegate = GetAnimationView;
				}
			}
		}

		private void OnAnimationStarted(object sender, DataEventArgs<Fragment> e)
		{
			D(aal(e.Data));
		}

		private void OnAnimationEnded(object sender, DataEventArgs<Fragment> e)
		{
			// IsForwardAnimation is applied to the sender. A forward id ends with X and any other
			// id with ZQ.
			if (EBQ.Z<IAnimator<Fragment>, bool>(sender, IsForwardAnimation))
			{
				X(e.Data);
			}
			else
			{
				ZQ(e.Data);
			}
		}

		public override void U(Fragment fragment, int index, int enterAnimation = -1, int exitAnimation = -1, bool option = false, string tag = null)
		{
			EBQ.Z<Fragment>(fragment, MGB.Q(132357));

			if (animator != null)
			{
				// An entry is inserted only when aal finds none for this fragment, so navigating
				// to a known fragment doesn't add it twice.
				if (aal(fragment) == null)
				{
					EBQ.Z<QQQ.AZQ>((IList<QQQ.AZQ>)this.Z, index, new QQQ.AZQ(fragment, index, enterAnimation, exitAnimation, option, tag), true);
				}

				animator.ZQ(ForwardAnimationId, fragment, R);
			}
			else
			{
				base.U(fragment, index, enterAnimation, exitAnimation, option, tag);
			}
		}

		public override bool O()
		{
			// This needs an animator and a non-zero D. The entry at D - 1 is animated backward,
			// and true is returned at once.
			if (FragmentAnimator != null && D != 0)
			{
				FragmentAnimator.ZQ(BackwardAnimationId, D(D - 1), R);
				return true;
			}

			return base.O();
		}

		private View GetAnimationView(Fragment fragment)
		{
			// The index stored in the fragment's entry selects the matching child view of the
			// container, so aal must find an entry for the fragment.
			return FragmentsContainer.V(aal(fragment).Index);
		}

		private bool IsForwardAnimation(IAnimator<Fragment> fragmentAnimator)
		{
			return fragmentAnimator.AnimationId == ForwardAnimationId;
		}
	}
}
