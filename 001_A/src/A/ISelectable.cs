/*
 * Describes an item that reports whether it can be selected and holds its selection state.
 */
namespace A
{
    internal interface ISelectable
    {
        bool CanSelect { get; }
        bool IsSelected { get; set; }
    }
}
