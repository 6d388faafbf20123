/*
 * A view that binds itself to CMSListContent.
 */
using Pelvedor;

namespace A
{
	internal interface IListContentView
	{
		void Bind(CMSListContent content);
	}
}
