// VIT is the name that the copies of BaseDataSource (EFT, CBT) and their users give to the handler of a data source's
// failed update (QRT's WSJ; it takes the error object): the alias makes it Pelvedor.DataSourceUpdateFailedEventHandler.
global using VIT = Pelvedor.DataSourceUpdateFailedEventHandler;
