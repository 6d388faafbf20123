namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// Lets a caller select a CMSListContent without depending on the concrete list type.
    /// </summary>
    internal interface ISelectActiveItem
    {
        /// <summary>
        /// Selects the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        void SelectItem(CMSListContent item);
    }
}
