/*
 * Single-method contract for objects that are handed a CMSListContent.
 */
namespace Pelvedor.Core
{
	internal interface IContentReceiver
	{
		void SetContent(CMSListContent content);
	}
}
