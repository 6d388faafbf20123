/*
 * Defines an animator for fragment transitions with two registered animations: a forward pair and
 * a backward pair of in/out view animations. Display is held back for fragments that announce
 * their view creation through IFragmentEvents until that view exists, so the animation always has
 * a view to work on.
 */
using Android.Support.V4.App;
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Pelvedor.Components.Animation;
using Android.Views;
using Pelvedor.Core.Navigation.Fragments.Animations;

namespace Pelvedor.Core.Navigation.Fragments {
	/// <summary>
	/// Animator implementation which uses animations like forward and backwards, with multiple transitions, and specific fragments animation
	/// </summary>
	internal class FragmentAnimator : BaseAnimator<Fragment> {
		/// <summary>
		/// These two ids are the default keys that AnimatedFragmentNavigationController passes to
		/// Animate.
		/// </summary>
		internal const string ForwardAnimationId = "forward_animation";
		internal const string BackwardAnimationId = "backward_animation";

		internal FragmentAnimator (IntPtr ptr, JniHandleOwnership owner) : base (ptr, owner)
		{
		}

		internal FragmentAnimator ()
		{
		}

		internal FragmentAnimator (IFragmentAnimation fa)
		{
			SetAnimation (fa)	;
		}

		override protected void Display ()
		{
			var fragment = ObjectToShow;
			// A fragment whose View is still null would give the animation nothing to act on.
			// Display waits for OnFragmentViewCreated instead, and fragments without
			// IFragmentEvents go straight through.
			if (fragment is IFragmentEvents && fragment.View == null) {
				(fragment as IFragmentEvents).OnFragmentViewCreated += OnView;
			} else {
				base.Display ();
			}
		}

		void OnView (object sender, EventArgs e)
		{
			(sender as IFragmentEvents).OnFragmentViewCreated -= OnView;
			base.Display ();
		}

		internal void SetAnimation (IFragmentAnimation fa)
		{
			fa.Assert ("FragmentAnimation");
			// The forward pair is keyed by ForwardAnimationId and the backward pair by
			// BackwardAnimationId. Calling this again passes the same ids again to AddAnimation.
			AddAnimation (ForwardAnimationId, new ViewAnimation (fa.ForwardIn, fa.ForwardOut));
			AddAnimation (BackwardAnimationId, new ViewAnimation (fa.BackwardIn, fa.BackwardOut));
		}
	}
}
