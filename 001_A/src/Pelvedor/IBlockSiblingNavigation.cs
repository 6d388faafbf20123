namespace Pelvedor
{
	/// <summary>
	/// Marks a screen (a list, a data list) whose items are not paged through with previous/next
	/// among their siblings: UIManager opens them without the sibling navigation.
	/// </summary>
	internal interface IBlockSiblingNavigation
	{
	}
}
