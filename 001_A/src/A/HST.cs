// HST is the item bound of IItemSource<TItem> (A/IItemSource.cs), a copy of IPhotoSource<TPhoto> where TPhoto : IPhoto
// (Items, Load, ItemsLoaded, LoadFailed), and FlickrPhotoLoader's photo: the alias makes HST the framework's Pelvedor.IPhoto.
global using HST = Pelvedor.IPhoto;
