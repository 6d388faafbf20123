// NIN is the name that copies of the framework in this folder (AppEngine, AppState, PZL, UBL.ZBL) give to the CMS data
// service: AppEngine resolves it in the place where MitaDexManager resolves ICMSDataService, and the uses read a
// CMS list by id and the current list content item. The alias makes both names one interface.
global using NIN = Pelvedor.Services.ICMSDataService;
