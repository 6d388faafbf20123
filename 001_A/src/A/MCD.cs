// MCD is Pelvedor.DataSourceCacheErrorHandler: OCD's LUD and the handler its parse delegate TCD gets (a cache value that cannot be read).
global using MCD = Pelvedor.DataSourceCacheErrorHandler;
