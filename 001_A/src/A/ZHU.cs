// ZHU is the name that DFI, a copy of BaseDataSource, gives to Pelvedor.GetDataErrorHandler, the handler of
// UrlCache.GetData; the alias makes both one delegate.
global using ZHU = Pelvedor.GetDataErrorHandler;
