// YKY is what the Facebook data connectors of this folder on SYO<YKY> make (FacebookRequest<T>, a cached
// request): the framework's data source, which widgets ask a DataConnector<IDataSource> for; the alias
// makes both names one interface.
global using YKY = Pelvedor.IDataSource;
