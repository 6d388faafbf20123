/*
 * Four direction enums, each pairing 1 with -1. Zero is unnamed in every one, so default(...)
 * matches no member.
 */
namespace Pelvedor.Components.Animation.Transition.Transitions
{
    internal enum CubeTransitionType
    {
        In = 1,
        Out = -1,
    }

    internal enum RotateTransitionType
    {
        Up = 1,
        Down = -1,
    }

    internal enum StackTransitionType
    {
        In = 1,
        Out = -1,
    }

    internal enum ZoomTransitionType
    {
        In = 1,
        Out = -1,
    }
}
