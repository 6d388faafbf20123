// LCL is the name that copies of the framework in this folder give to the handler of a data source's completed
// update (a data source's VNL event, TCL's UpdateCompleted): the alias makes both names one delegate,
// Pelvedor.DataSourceUpdateCompletedEventHandler.
global using LCL = Pelvedor.DataSourceUpdateCompletedEventHandler;
