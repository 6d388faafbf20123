// [VFT(serviceType, registrationType[, tag])] is what some copies (CalendarEventService, EAT, LOT, ModalViewService,
// AdManager) write for [ServiceRegistration(...)]: the class registers itself in the ServiceLocator. The alias makes
// VFTAttribute the framework's Pelvedor.IoC.ServiceRegistrationAttribute, so the same scan registers both.
global using VFTAttribute = Pelvedor.IoC.ServiceRegistrationAttribute;
