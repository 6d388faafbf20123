/*
 * Contract for presenting content, with Show overloads for CMS list content, strings, MSC and CQC
 * items and lists of strings or MSC items, plus removal of a string.
 */
using System.Collections.Generic;
namespace A
{
    internal interface IContentPresenter
    {
        void Show(Pelvedor.CMSListContent content);
        void Show(string content);
        void Show(MSC item);
        void Show(CQC item);
        void Show(List<string> content);
        void Show(List<MSC> items);
        void Remove(string content);
    }
}
