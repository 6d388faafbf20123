/*
 * Supplies four animators for forward and backward in and out transitions.
 */
using Com.NineOldAndroids.Animations;

namespace A
{
    internal interface ELW
    {
        Animator ForwardIn { get; }
        Animator ForwardOut { get; }
        Animator BackwardIn { get; }
        Animator BackwardOut { get; }
    }
}
