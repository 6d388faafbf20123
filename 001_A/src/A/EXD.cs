// EXD is what the UrlCache copies in this folder (OCD, ECD, FacebookRequest, FlickrFeed) call Pelvedor.IDataRequest:
// the failed request handed to a YYD failure handler (RequestDataErrorHandler) and the request whose age YYD.Z gives; as SSJ.
global using EXD = Pelvedor.IDataRequest;
