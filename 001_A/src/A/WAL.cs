// WAL is the name that the UrlCache copies in this folder (NPL, QCache, ICL) give to Pelvedor.GetDataErrorHandler,
// the callback of a memory look-up that misses or fails; the alias makes both names one delegate.
global using WAL = Pelvedor.GetDataErrorHandler;
