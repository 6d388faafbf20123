// BJL is the cache folder that GJE (a copy of NetworkRequest) puts its output under (BJL.Current.BaseDir, where
// NetworkRequest writes CacheObj.Current.BaseDir): the alias makes BJL the framework's Pelvedor.CacheObj.
global using BJL = Pelvedor.CacheObj;
