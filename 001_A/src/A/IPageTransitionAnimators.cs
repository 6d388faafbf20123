/*
 * Supplies four animators for pages entering and leaving, forward and backward.
 */
using Com.NineOldAndroids.Animations;

namespace A
{
	internal interface IPageTransitionAnimators
	{
		Animator ForwardIn { get; }

		Animator ForwardOut { get; }

		Animator BackwardIn { get; }

		Animator BackwardOut { get; }
	}
}
