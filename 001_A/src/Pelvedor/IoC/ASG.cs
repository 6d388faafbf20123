// ASG is the name that the copies of the service locator (Pelvedor/IoCContainer.cs, InstanceRegistration) give to
// RegisteredServiceTypeInfo, a registration with its implementing type, lifetime and container; the alias makes both one class.
global using ASG = Pelvedor.IoC.RegisteredServiceTypeInfo;
