// OGL is the name that A/A.cs's FlickrProvider gives to A.FlickrManager (its data container, made from the API key,
// the folder and the search option); the alias makes both one class.
global using OGL = A.FlickrManager;
