// YIT is IItemSource's ItemsLoaded (A/IItemSource.cs, a copy of IPhotoSource's UpdateCompleted) and FlickrPhotoLoader's
// Loaded, raised with no arguments: the alias makes YIT the framework's Pelvedor.PhotoSourceUpdatedEventHandler.
global using YIT = Pelvedor.PhotoSourceUpdatedEventHandler;
