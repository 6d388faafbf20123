namespace Pelvedor.Core.Interfaces
{
    /// <summary>
    /// Marks a screen that places the item's top image itself; WidgetBase then leaves it out of the
    /// common header.
    /// </summary>
    internal interface ICustomTopImage
    {
    }
}
