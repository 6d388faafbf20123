/*
 * Supplies NineOldAndroids animators for the in and out sides of forward and backward transitions.
 */
using Com.NineOldAndroids.Animations;

namespace A
{
    internal interface ITransitionAnimations
    {
        Animator ForwardIn { get; }
        Animator ForwardOut { get; }
        Animator BackwardIn { get; }
        Animator BackwardOut { get; }
    }
}
