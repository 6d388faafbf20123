// AWU is the item bound of ZWU<H> (A/FrameworkContractCopies.cs), a copy of IPhotoSource<TPhoto> where TPhoto : IPhoto (OZU Photos, AR
// Update, BWH UpdateCompleted, MSH UpdateFailed): the alias makes AWU the framework's Pelvedor.IPhoto.
global using AWU = Pelvedor.IPhoto;
