/*
 * Declares selection state: whether selection is possible and whether currently selected.
 */
using Pelvedor;

namespace A
{
	internal interface ISelectable
	{
		bool CanSelect { get; }

		bool IsSelected { get; set; }
	}
}
