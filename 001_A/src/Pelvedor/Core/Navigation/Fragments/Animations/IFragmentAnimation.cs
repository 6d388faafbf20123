/*
 * Supplies four NineOldAndroids animators: the entering and leaving views for forward and for
 * backward navigation.
 */
using Com.NineOldAndroids.Animations;

namespace Pelvedor.Core.Navigation.Fragments.Animations
{
    internal interface IFragmentAnimation
    {
        Animator ForwardIn { get; }

        Animator ForwardOut { get; }

        Animator BackwardIn { get; }

        Animator BackwardOut { get; }
    }
}
