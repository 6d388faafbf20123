namespace Pelvedor.Components.Animation.Transition
{
    /// <summary>
    /// The way OpenRotationTransition's pages turn about their shared vertical edge; the value is the sign of
    /// the 90 degree turn, 1 as Transitions.CubeTransitionType.In.
    /// </summary>
    internal enum UAK
    {
        VerticalLeft = 1,
    }
}
