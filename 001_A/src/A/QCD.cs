// QCD is Pelvedor.DataSourceUpdateCompletedEventHandler: OCD's PJD (the data source's update completed), as LCL, QEA.
global using QCD = Pelvedor.DataSourceUpdateCompletedEventHandler;
