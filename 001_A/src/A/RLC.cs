// RLC is what JYQ, KGQ and 5a5a976b-...-fixed resolve for the current application (its AQ): the application
// service, Pelvedor.Services.IApplicationService, as QIN. (AQC's event RLC is another thing and is not joined.)
global using RLC = Pelvedor.Services.IApplicationService;
