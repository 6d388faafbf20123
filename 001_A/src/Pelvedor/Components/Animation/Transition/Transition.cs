/*
 * Declares ITransition, whose single Animate call takes a TransitionInfo, along with the direction
 * and effect enums used to describe a transition.
 */
namespace Pelvedor.Components.Animation.Transition
{
    internal interface ITransition
    {
        void Animate(TransitionInfo info);
    }

    public enum TransitionDirection
    {
        /// <summary>
        /// FORWARD and BACKWARD are 1 and -1, each the other's negation. None is an alias of IDLE
        /// at 0, so converting 0 to text may yield either name.
        /// </summary>
        IDLE = 0,
        None = IDLE,
        FORWARD = 1,
        BACKWARD = -1,
    }

    public enum TransitionEffect
    {
        /// <summary>
        /// Default is 0, so an unset TransitionEffect reads as Default rather than None.
        /// </summary>
        Default,
        None,
        Fade,
        Outline,
        Tablet,
        CubeIn,
        CubeOut,
        FlipVertical,
        FlipHorizontal,
        StackIn,
        StackOut,
        Scroll,
        ZoomIn,
        ZoomOut,
        RotateUp,
        RotateDown,
        Accordion,
        PaperFold,
    }
}
