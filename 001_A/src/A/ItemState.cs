/*
 * Item states; Default is zero, so it is what default(ItemState) gives.
 */
namespace A
{
	internal enum ItemState
	{
		Default,
		Active,
		Inactive
	}
}
