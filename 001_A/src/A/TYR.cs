// TYR is the selector that CTR, a copy of Services.IApplicationService, passes to KR, RR and QR in the places and overloads
// of ClearApplicationCache, GetApplicationCacheSize and its path: the alias makes TYR the framework's
// Pelvedor.Services.ApplicationCacheType (the other copies' three-valued DPL and KTV).
global using TYR = Pelvedor.Services.ApplicationCacheType;
