// OFU is the cache type of GOU (A/A.12.cs), a copy of IApplicationService (MU, UU and PU stand where that has
// ClearApplicationCache, GetApplicationCacheSize, GetApplicationFolderPathForCacheType).
global using OFU = Pelvedor.Services.ApplicationCacheType;
