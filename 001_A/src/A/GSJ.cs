// GSJ is what copies of the framework in this folder call Pelvedor.RequestDataErrorHandler: the failure handler
// (exception object, failed request) handed with a request to the UrlCache copies (PackageCache, AQI).
// (CFJ and PVJ's typeof(GSJ), the link viewer child, is WebViewActivity as in their twin NEWSDetailController.)
global using GSJ = Pelvedor.RequestDataErrorHandler;
