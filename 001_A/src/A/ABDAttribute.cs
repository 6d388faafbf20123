// [ABD] is the name that copies of the framework give to DataConnectorAttribute; the alias makes both one
// attribute, so that MitaDexManager.RegisterClasses registers the class as a data connector
// (the first class registered for a name and id is kept).
global using ABDAttribute = Pelvedor.DataConnectorAttribute;
