// WD is the name that copies of the framework give ISupportsApplicationItem: data connectors and view models
// that are handed the item they serve (DataConnector.GetDataSource, BGB<T>). (A/WD.cs holds IWebBridge.)
global using WD = Pelvedor.ISupportsApplicationItem;
