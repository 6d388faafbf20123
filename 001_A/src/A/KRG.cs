// KRG is the cache type of Core.IApplicationManager, a copy of IApplicationService (ScheduleUpdate, GetLastUpdate and
// GetUpdateKey stand where that has ClearApplicationCache, GetApplicationCacheSize, GetApplicationFolderPathForCacheType).
global using KRG = Pelvedor.Services.ApplicationCacheType;
