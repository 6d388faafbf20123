// IAG is the request of HXG, the failure delegate of VXG (a copy of ITwitterDataSource), which the framework writes as
// DidUpdateFailedEventHandler(ITwitterDataSource sender, object exceptionObject, IDataRequest request): the alias makes IAG
// the framework's Pelvedor.IDataRequest (as ZOH and UFI).
global using IAG = Pelvedor.IDataRequest;
