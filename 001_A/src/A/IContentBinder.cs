/*
 * Declares a view target with six Bind overloads for single or listed texts, items and lists, plus
 * SetTitle.
 */
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	internal interface IContentBinder
	{
		void Bind(CMSListContent content);

		void Bind(string text);

		void Bind(Pelvedor.PropertyBag item);

		void Bind(Pelvedor.CMSList value);

		void Bind(List<string> texts);

		void Bind(List<Pelvedor.PropertyBag> items);

		void SetTitle(string title);
	}
}
