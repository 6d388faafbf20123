// YFD is Pelvedor.DataSourceUpdateCompletedEventHandler: FlickrFeed's PJD (the data source's update completed), as QCD.
global using YFD = Pelvedor.DataSourceUpdateCompletedEventHandler;
