// KXN is the name that copies of the framework in this folder (FZN, WebService, ZHN, HybridBrowserHost, UBL.ZBL's
// service list) give to the location service: the alias makes both names one interface, Pelvedor.ILocationService,
// whose members they call under its own names.
global using KXN = Pelvedor.ILocationService;
