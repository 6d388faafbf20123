// [RCU] is the name that a copy of the framework (SBI, whose scan hands it to FGI, that is
// Widget.RegisterDataconnector) gives to DataConnectorAttribute; the alias makes both one attribute, so that
// MitaDexManager.RegisterClasses registers the class as a data connector (the first class registered for a
// name and id is kept).
global using RCU = Pelvedor.DataConnectorAttribute;
