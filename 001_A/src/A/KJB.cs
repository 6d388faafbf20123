// KJB is an option of NHB (a copy of GenericFormLayoutDefinition: List<PropertyBag> Options), an extra property list of
// SCB (a copy of WSDataField: Dictionary<string, List<PropertyBag>>), the settings of A.9's D and of ITransferSession.Start
// (a copy of IAdProviderBase.Initialize(PropertyBag settings)): the alias makes KJB the framework's Pelvedor.PropertyBag.
global using KJB = Pelvedor.PropertyBag;
