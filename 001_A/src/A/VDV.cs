// VDV is the settings bag of DPV (a copy of IAnalytics: Setup(PropertyBag), the session steps, EnterWidget(string)):
// the alias makes VDV the framework's Pelvedor.PropertyBag.
global using VDV = Pelvedor.PropertyBag;
