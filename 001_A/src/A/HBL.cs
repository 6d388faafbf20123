// HBL is the name that copies of the framework in this folder give to the data source over an item's children
// (server items, client-only items, data sources, as flags): the alias makes both names one class, A.ChildrenDataSource,
// the copy of Pelvedor.ApplicationItemDataSource that is a TCL.
global using HBL = A.ChildrenDataSource;
