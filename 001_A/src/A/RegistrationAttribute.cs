// [Registration(serviceType, registrationType, tag)] is what some copies write for [ServiceRegistration(...)]:
// the class registers itself in the ServiceLocator. The alias makes RegistrationAttribute the framework's
// Pelvedor.IoC.ServiceRegistrationAttribute, so the same scan registers both.
global using RegistrationAttribute = Pelvedor.IoC.ServiceRegistrationAttribute;
