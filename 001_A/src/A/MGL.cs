// MGL is the name that copies in this folder (ICL, a copy of Pelvedor's DFI; WVL, FlickrManager,
// GoogleImageLibrary) give to Pelvedor.INetworkRequest (a Request property); the alias makes both one interface.
global using MGL = Pelvedor.INetworkRequest;
