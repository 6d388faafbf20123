// BGI is what the data connectors of this folder on SPI<BGI> (AIK, KIK, QIK, VQK) make: the framework's
// data source, which widgets ask a DataConnector<IDataSource> for; the alias makes both names one interface.
global using BGI = Pelvedor.IDataSource;
