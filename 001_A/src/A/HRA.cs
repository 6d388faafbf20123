// HRA is the name that copies of the service locator in this folder (GRA, LRA) give to
// Pelvedor.IoC.RegisteredServiceTypeInfo, one registered service type; the alias makes both one class.
global using HRA = Pelvedor.IoC.RegisteredServiceTypeInfo;
