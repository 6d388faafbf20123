// OXD is the name that OCD, ECD and FlickrFeed (copies of the framework's cached data sources) and FacebookService
// give to a download request (url, file name, folder, credential, headers): the alias makes both names one class,
// Pelvedor.NetworkRequest.
global using OXD = Pelvedor.NetworkRequest;
