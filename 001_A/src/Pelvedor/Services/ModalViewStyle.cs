namespace Pelvedor.Services
{
    /// <summary>
    /// The transition style used when a modal view is shown.
    /// </summary>
    public enum ModalViewStyle
    {
        /// <summary>
        /// CrossDisolve is zero, so it is the default(ModalViewStyle) value.
        /// </summary>
        CrossDisolve,
        CoverVertical,
        PopUp,
        FlipHorizontal
    }
}
