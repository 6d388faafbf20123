/*
 * Supplies four NineOldAndroids animators for forward and backward page transitions, each with an
 * in and an out.
 */
namespace Pelvedor.Core
{
	internal interface IPageTransition
	{
		Com.NineOldAndroids.Animations.Animator ForwardIn { get; }
		Com.NineOldAndroids.Animations.Animator ForwardOut { get; }
		Com.NineOldAndroids.Animations.Animator BackwardIn { get; }
		Com.NineOldAndroids.Animations.Animator BackwardOut { get; }
	}
}
