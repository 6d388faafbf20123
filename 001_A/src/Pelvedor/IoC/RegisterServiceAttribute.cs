// [RegisterService(serviceType, registrationType, tag)] is what some services write for [ServiceRegistration(...)]:
// the class registers itself in the ServiceLocator. The alias makes RegisterServiceAttribute the framework's
// Pelvedor.IoC.ServiceRegistrationAttribute, so the same scan registers both.
global using RegisterServiceAttribute = Pelvedor.IoC.ServiceRegistrationAttribute;
