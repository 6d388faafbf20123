// DHL is what the data connectors in this folder (AYL, WYL, DNL, LNL, copies of DataSourceDataConnector and the
// Facebook connectors) call the data source they make: Pelvedor.IDataSource, as in their twins.
global using DHL = Pelvedor.IDataSource;
