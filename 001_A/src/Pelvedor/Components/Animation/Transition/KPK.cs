namespace Pelvedor.Components.Animation.Transition
{
    /// <summary>
    /// The side that SpinTransition's pages turn about: Left pivots them on their top edge, as
    /// Transitions.RotateTransitionType.Up does, and its value 1 is the sign of the tilt.
    /// </summary>
    internal enum KPK
    {
        Left = 1,
    }
}
