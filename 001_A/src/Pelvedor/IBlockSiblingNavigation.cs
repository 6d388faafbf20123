namespace Pelvedor
{
	/// <summary>
	/// Marks a screen (a list) whose children are not paged as siblings: UIManager opens no
	/// previous/next navigation for items of a controller type that has it.
	/// </summary>
	internal interface IBlockSiblingNavigation
	{
	}
}
