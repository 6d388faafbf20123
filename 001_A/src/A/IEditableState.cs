/*
 * Reports whether editing is allowed and holds a settable editing flag.
 */
namespace A
{
	internal interface IEditableState
	{
		bool IsEditable { get; }

		bool IsEditing { get; set; }
	}
}
