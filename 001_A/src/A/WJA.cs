// WJA is the name that copies of the framework (the XOA copy of ICMSDataService, FavoriteStorageHelper, DAN, QTA,
// KBA) give to a CMS list of content items: the alias makes both names one class, Pelvedor.CMSList.
global using WJA = Pelvedor.CMSList;
