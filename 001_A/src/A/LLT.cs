// LLT is the sender of FLT, the error delegate that the framework writes as DidUpdateFailedEventHandler(ITwitterDataSource
// sender, object exceptionObject, IDataRequest request): the alias makes LLT the framework's Pelvedor.ITwitterDataSource.
global using LLT = Pelvedor.ITwitterDataSource;
