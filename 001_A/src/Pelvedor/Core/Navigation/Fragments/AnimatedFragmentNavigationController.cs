/*
 * Runs fragment navigation through an animator when one is set, and falls back to the plain stack
 * behaviour of the base controller when it is not. Display registers the fragment's navigation
 * data and starts the forward animation; Back starts the backward animation from the fragment one
 * slot below. The real stack changes happen afterwards, in the animator's OnDisplay and OnHidden
 * handlers: the incoming fragment is shown from its stored data, and the outgoing one is detached
 * after a forward move or removed after any other animation.
 */
using Android.Support.V4.App;
using Pelvedor.Components;
using Pelvedor.Components.Animation;
using static Android.Support.V4.App.FragmentManager;
using Android.Support.V4.View;
using Android.Views;
using Android.OS;
using System.Linq;
using Pelvedor.Core.Navigation.Fragments.Animations;
using System;

namespace Pelvedor.Core.Navigation.Fragments {
	/// <summary>
	/// Controller of fragment transitions associated with a container that uses Animator when displaying or backing from a fragment
	/// </summary>
	internal class AnimatedFragmentNavigationController : FragmentNavigationController {
		internal string ForwardAnimationId { get; set; }
		internal string BackwardAnimationId { get; set; }

		/// <summary>
		/// Setting this unhooks the previous animator's events and view delegate, so an animator
		/// that is replaced no longer drives this controller.
		/// </summary>
		IAnimator<Fragment> _animator;
		internal IAnimator<Fragment> Animator {
			get { return _animator; }
			set {
				if (_animator != null) {
					_animator.OnDisplay -= _animator_OnAddFragment;
					_animator.OnHidden -= _animator_OnRemoveFragment;
					_animator.AnimationViewDelegate = null;
				}
				_animator = value;
				if (_animator != null) {
					_animator.OnDisplay += _animator_OnAddFragment;
					_animator.OnHidden += _animator_OnRemoveFragment;
					// The animator finds a fragment's host view through its navigation data index.
					// For example, a fragment stored at index 2 animates the container view at
					// slot 2.
					_animator.AnimationViewDelegate = 
						(fragment) => FragmentsContainer.GetFragmentView (GetFragmentData(fragment).Index) ;
				}
			}
		}

		public AnimatedFragmentNavigationController (IFragmentViewsLayout fragmentsContainer, FragmentManager fm, IAnimator<Fragment> animator = null, string forwardAnimationId = FragmentAnimator.ForwardAnimationId, string backwardAnimationId = FragmentAnimator.BackwardAnimationId)
			: base (fragmentsContainer, fm)
		{
			ForwardAnimationId = forwardAnimationId;
			BackwardAnimationId = backwardAnimationId;
			Animator = animator;
		}

		void _animator_OnAddFragment (object sender, DataEventArgs<Fragment> args)
		{
			// The OnDisplay path relies on Display having registered the fragment first, so the
			// data holds the index, animations, back-stack flag and tag to show it with.
			DisplayFragment (GetFragmentData(args.Data));
		}

		void _animator_OnRemoveFragment (object sender, DataEventArgs<Fragment> args)
		{
			// After a forward animation the outgoing fragment stays in the stack, detached, so
			// Back can bring it back. After any other animation, such as backward, its slot is
			// removed.
			if (sender.Is<IAnimator<Fragment>, bool> ((a) => a.AnimationId == ForwardAnimationId)) {
				Hide (args.Data);
			} else {
				Remove (args.Data);
			}
		}

		#region IFragmentsNavigator implementation

		public override void Display (Fragment f, int index, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
		{
			f.Assert ("fragment");
			if (Animator != null) {
				// The registration happens only when the fragment is unknown. Without it, the
				// OnDisplay handler would find no data and display nothing.
				if (GetFragmentData(f) == null) _fragments.Add (index, new FragmentNavigationData (f, index, animationIn, animationOut, addToBackStack, tag));
				Animator.Animate (ForwardAnimationId, f, ActiveFragment);
			} else {
				base.Display (f, index, animationIn, animationOut, addToBackStack, tag);
			}
		}

		public override bool Back ()
		{
			// Index 0 is the bottom of the stack. Back there defers to the base class, which
			// returns false.
			if (Animator != null && CurrentIndex != 0) {
				Animator.Animate (BackwardAnimationId, GetFragment (CurrentIndex - 1), ActiveFragment);
				// Returns true right away. The removal itself happens later, when the animator
				// raises OnHidden.
				return true;
			} else {
				return base.Back ();
			}
		}
		#endregion
	}
}
