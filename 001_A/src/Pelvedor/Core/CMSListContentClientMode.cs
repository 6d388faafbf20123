/*
 * Names the two client modes, Remote and Local, for list content.
 */
namespace Pelvedor.Core
{
	internal enum CMSListContentClientMode
	{
		Remote,
		Local
	}
}
