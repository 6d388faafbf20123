// IFI is the name that NWI, IPI (A.8.cs) and DFI give to the handler of a data source's completed update: the alias
// makes both names one delegate, Pelvedor.DataSourceUpdateCompletedEventHandler.
global using IFI = Pelvedor.DataSourceUpdateCompletedEventHandler;
