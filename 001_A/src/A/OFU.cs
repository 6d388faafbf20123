// OFU is the cache type of GOU (A/FrameworkContractCopies.cs), a copy of IApplicationService (MU, UU and PU stand where that has
// ClearApplicationCache, GetApplicationCacheSize, GetApplicationFolderPathForCacheType).
global using OFU = Pelvedor.Services.ApplicationCacheType;
