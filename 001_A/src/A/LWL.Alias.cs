// LWL is the name that the gallery copies (EGL: FlickrManager, GoogleImageLibrary, CmsPhotoAlbum) give to the delegate
// A.ItemsLoadedHandler (A/LWL.cs), raised when the items were loaded; the alias makes both one delegate.
global using LWL = A.ItemsLoadedHandler;
