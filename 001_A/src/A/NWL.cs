// NWL is the name that copies of the framework in this folder give to the handler of a data source's failed
// update (a data source's QKL event; THN's OnLoadFinished takes the error object): the alias makes both names one
// delegate, Pelvedor.DataSourceUpdateFailedEventHandler.
global using NWL = Pelvedor.DataSourceUpdateFailedEventHandler;
