// PLM is what the data connectors in this folder (XRM, ZRM, PRM, IRM, copies of PhotosDataConnector and the Facebook
// connectors) call the data source they make: Pelvedor.IDataSource, as in their twins.
global using PLM = Pelvedor.IDataSource;
