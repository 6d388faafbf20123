// YFD is Pelvedor.PhotoSourceUpdatedEventHandler: FlickrFeed's PJD, the update completed of a photo source (its shape
// is IPhotoSource's: a photo list, KX Update, PJD UpdateCompleted, VUD UpdateFailed).
global using YFD = Pelvedor.PhotoSourceUpdatedEventHandler;
