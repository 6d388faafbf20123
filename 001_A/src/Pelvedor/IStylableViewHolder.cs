namespace Pelvedor
{
    /// <summary>
    /// A list row holder that is styled: it carries its Style, applies it to its views with
    /// ApplyTheme, and lets go of what it shows when its row is recycled.
    /// </summary>
    internal interface IStylableViewHolder
    {
        Style Style { get; set; }

        void ApplyTheme();

        void RecycleHolder();
    }
}
