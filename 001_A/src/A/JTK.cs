// JTK is the name that copies of the framework in this folder (DZN, MessagesPage, PdfDrawingView, WebPageView) give
// to the action bar action that runs a delegate with a drawable resource: the alias makes both names one class,
// Pelvedor.Controls.ActionBar.DelegateAction.
global using JTK = Pelvedor.Controls.ActionBar.DelegateAction;
