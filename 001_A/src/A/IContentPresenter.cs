/*
 * Contract for displaying content, with one Show overload per content shape: CMS lists, one or
 * many strings, and one or many property bags, plus a separate message display.
 */
namespace A
{
    using Pelvedor;
    using System.Collections.Generic;

    internal interface IContentPresenter
    {
        void Show(CMSListContent content);
        void Show(string text);
        void Show(Pelvedor.PropertyBag item);
        void Show(CMSList content);
        void Show(List<string> texts);
        void Show(List<Pelvedor.PropertyBag> items);
        void ShowMessage(string message);
    }
}
