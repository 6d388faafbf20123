// HXD is what OCD calls Pelvedor.RequestDataErrorHandler: the failure handler (exception object, failed request)
// handed with a request to YYD.Z (UrlCache.RequestData); as GSJ.
global using HXD = Pelvedor.RequestDataErrorHandler;
