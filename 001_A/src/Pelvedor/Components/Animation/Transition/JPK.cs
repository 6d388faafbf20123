namespace Pelvedor.Components.Animation.Transition
{
    /// <summary>
    /// The zoom of the older ZoomTransition copy in this folder, under the copy's names: Q zooms in (pages
    /// grow from half size) and N zooms out (pages shrink away and fade), as Transitions.ZoomTransitionType.In
    /// and Out, whose sign values they keep.
    /// </summary>
    internal enum JPK
    {
        Q = 1,
        N = -1,
    }
}
