// MUL is the name that copies of the framework (DataListView, ExpressionUtils' RequestDataSource, CmsPhotoSource, as
// FTL's EJE) give to the handler of a data source's failed update: the alias makes both names one delegate,
// Pelvedor.DataSourceUpdateFailedEventHandler (the error as object).
global using MUL = Pelvedor.DataSourceUpdateFailedEventHandler;
