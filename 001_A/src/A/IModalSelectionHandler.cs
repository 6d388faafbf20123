using System.Collections;

namespace A {
    /// <summary>
    /// Handles an event of the Pelvedor.Views.Android.ModalView confirm and cancel buttons.
    /// </summary>
    internal interface IModalSelectionHandler : IModalViewHandler {
        // Selected data
        IList SelectedItems { get; }
        // Datacontext of the context where the request was made
        object DataContext { get; }
        // Retrieve the application item that should be displayed when a concrete item is selected
        Pelvedor.ApplicationItem GetApplicationItem(object item);
    }
}
