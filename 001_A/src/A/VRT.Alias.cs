// VRT is the name that the copies of BaseDataSource (EFT, CBT) and their users give to the handler of a data source's
// completed update (QRT's PSJ): the alias makes it Pelvedor.DataSourceUpdateCompletedEventHandler. (A/VRT.cs holds
// the folder's SimpleCallback.)
global using VRT = Pelvedor.DataSourceUpdateCompletedEventHandler;
