// OED is what the data sources in this folder (OCD, FlickrFeed, copies of BaseDataSource) call
// Pelvedor.INetworkRequest: the one that carries a Request.
global using OED = Pelvedor.INetworkRequest;
