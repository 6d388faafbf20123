// ZOH is the name that copies of the framework in this folder give to the request that failed (the last argument
// of a request manager's error handlers and of a cache download's failure callback, whose sender is the exception):
// the alias makes both names one interface, Pelvedor.IDataRequest (as UFI and ASE).
global using ZOH = Pelvedor.IDataRequest;
