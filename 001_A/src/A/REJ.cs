// REJ is the Request of A/IDataSource and XTA (copies of Pelvedor.IDataSource) and of QTA's cached data source (its Url,
// its ContinueWithOnFailed, the current request of the next-page delegates): the alias makes REJ the framework's
// Pelvedor.NetworkRequest.
global using REJ = Pelvedor.NetworkRequest;
