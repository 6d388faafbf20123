// LRT is the name that CBT (a BaseDataSource copy) and its parse handlers (UAU, FacebookLoginManager) give to the
// handler of a failed parse, the second argument of a parse handler: the alias makes it
// Pelvedor.DataSourceParserFailedHandler.
global using LRT = Pelvedor.DataSourceParserFailedHandler;
