// BSJ is the name that CachedImageFile, LOT.2 and LastFmEventLoader give to a cached download request of a string
// id, Pelvedor.InternalDataRequest (ImageDataRequest derives from it as CachedImageFile from BSJ); its events C and D
// are RequestCompleted and RequestFailed.
global using BSJ = Pelvedor.InternalDataRequest;
