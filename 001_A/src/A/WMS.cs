// WMS is an option of DES (a copy of GenericFormLayoutDefinition, whose Options are a List<PropertyBag>) and the bag of
// INavigator.SetReferer (a copy of IAnalytics.Setup(PropertyBag)): the alias makes WMS the framework's Pelvedor.PropertyBag.
global using WMS = Pelvedor.PropertyBag;
