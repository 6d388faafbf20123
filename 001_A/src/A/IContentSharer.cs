/*
 * Declares sharing through six Share overloads, covering single or listed strings and property
 * bags and CMS items, plus opening a URL.
 */
using System.Collections.Generic;

using Pelvedor;

namespace A
{
	#region interface
	internal interface IContentSharer
	{
		void Share(CMSListContent content);

		void Share(string text);

		void Share(Pelvedor.PropertyBag item);

		void Share(Pelvedor.CMSList content);

		void Share(List<string> texts);

		void Share(List<Pelvedor.PropertyBag> items);

		void OpenUrl(string url);
	}
	#endregion
}
