// RLC is what JYQ, KGQ and 5a5a976b-...-fixed resolve for the current application (its AQ): the application
// service, Pelvedor.Services.IApplicationService, as QIN. (AQC's event RLC, ItemsLoaded in its twin IItemCollection, is DDI there.)
global using RLC = Pelvedor.Services.IApplicationService;
