/*
 * Contract supplying four NineOldAndroids animators: an in and an out animation for each of the
 * forward and backward transitions.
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
