// FYB is the name that copies of the framework (KWB, YCB, DrawingDataProvider, InternalCcAccountHistory) give to
// the application service, Pelvedor.Services.IApplicationService, resolved from their service locator; the alias
// makes both one interface.
global using FYB = Pelvedor.Services.IApplicationService;
