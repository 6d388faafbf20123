// ATL is the name that Pelvedor/FlickrAction.cs (the "Foto" 1 "Flickr" connector) gives to its photo source, made from the
// API key, the feed setting and the search option; A.FlickrManager, which A.FlickrProvider makes the same way, is that
// source, and the alias makes both names one class.
global using ATL = A.FlickrManager;
