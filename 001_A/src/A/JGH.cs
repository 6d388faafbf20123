// JGH is the Request of GLH, a copy of Pelvedor.IDataSource (Request, DataObject, CanRefresh, the data age, the update
// events, the update and the read as a list): the alias makes JGH the framework's Pelvedor.NetworkRequest.
global using JGH = Pelvedor.NetworkRequest;
