/*
 * Notified with the RET item that was selected.
 */
namespace A
{
	internal interface IItemSelectionListener
	{
		void OnItemSelected(RET item);
	}
}
