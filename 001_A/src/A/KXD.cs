// KXD is what OCD calls Pelvedor.GetDataErrorHandler: the handler of a cache value that cannot be read, handed to
// YYD.Z (UrlCache.GetData); as WAL.
global using KXD = Pelvedor.GetDataErrorHandler;
