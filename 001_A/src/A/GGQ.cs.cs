/*
 * Contract for navigation that can go back, show a view with or without a callback run on close,
 * show a button dialog, and show modal content from an application item or a view object, each
 * with optional ModalViewOptions.
 */
using System;
namespace A
{
    internal interface INavigationService
    {
        void GoBack();
        void Show(object view);
        void Show(object view, Action onClosed);
        void ShowDialog(String title, String message, String[] buttons, Action<int> callback = null, Boolean cancelable = false);
        void ShowModal(Pelvedor.ApplicationItem context);
        void ShowModal(Pelvedor.ApplicationItem context, Pelvedor.Services.ModalViewOptions options);
        void ShowModal(object view);
        void ShowModal(object view, Pelvedor.Services.ModalViewOptions options);
    }
}
