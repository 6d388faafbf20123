// RBF is the name that copies of the framework in this folder (LFA, FotoDataProvider, DataListFragment, NPF, ...) and
// HtmlContentView give to an item of the app's tree: the alias makes both names one class, Pelvedor.ApplicationItem.
global using RBF = Pelvedor.ApplicationItem;
