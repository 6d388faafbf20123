/*
 * Exposes four read-only NineOldAndroids Animator instances, one for each pairing of forward or
 * backward direction with in or out.
 */
using Com.NineOldAndroids.Animations;

namespace A
{
    internal interface FKO
    {
        Animator ForwardIn
        {
            get;
        }

        Animator ForwardOut
        {
            get;
        }

        Animator BackwardIn
        {
            get;
        }

        Animator BackwardOut
        {
            get;
        }
    }
}
