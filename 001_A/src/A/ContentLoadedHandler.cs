// ContentLoadedHandler is the type of IRefreshableContent's Loaded event. IRefreshableContent repeats Pelvedor.IDataSource
// (Request, DataObject, CanRefresh, the date of the data, Refresh(force), TryGetItems), where the completed load is
// UpdateCompleted of DataSourceUpdateCompletedEventHandler: the alias makes the two delegates one.
global using ContentLoadedHandler = Pelvedor.DataSourceUpdateCompletedEventHandler;
