// QEA is the handler of the completed update of JCA, a copy of Pelvedor.IDataSource (Request, DataObject, CanRefresh, the
// data age, the completed and failed (QXA) updates, the start events, the update and the read as a list): the alias makes
// QEA the framework's Pelvedor.DataSourceUpdateCompletedEventHandler (as IFI).
global using QEA = Pelvedor.DataSourceUpdateCompletedEventHandler;
