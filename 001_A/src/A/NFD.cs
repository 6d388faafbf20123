// NFD is Pelvedor.DataSourceUpdateFailedEventHandler: the VUD event of OCD and FlickrFeed (the data source's update failed), as NWL, VIT.
global using NFD = Pelvedor.DataSourceUpdateFailedEventHandler;
