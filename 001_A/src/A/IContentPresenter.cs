namespace A
{
    using Pelvedor;
    using System.Collections.Generic;

    /// <summary>
    /// Overloads are picked by the compile-time argument type, so cast before passing an object.
    /// </summary>
    internal interface IContentPresenter
    {
        void Show(CMSListContent content);
        void Show(string text);
        void Show(NMI item);
        void Show(VJI content);
        void Show(List<string> texts);
        void Show(List<NMI> items);
        void ShowMessage(string message);
    }
}
