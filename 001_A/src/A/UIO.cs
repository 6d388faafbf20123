// UIO is the name that the Facebook data sources and IDataController (a copy of Pelvedor.IDataSource) give to a download
// request (url, cache file name, folder, credential, headers): the alias makes both names one class, Pelvedor.NetworkRequest.
global using UIO = Pelvedor.NetworkRequest;
