// GGL is the item type that copies of the gallery sources in this folder (GalleryItem, CmsPhotoAlbum, FlickrManager,
// the Instagram feed) give to A.IGalleryItem; the alias makes both one interface.
global using GGL = A.IGalleryItem;
