// OPL is the argument of FML.N, FML being a copy of IApplicationService (N is CurrentApplicationChanged, Q the item's
// change): the alias makes OPL the framework's Pelvedor.Services.ApplicationChangedEventArgs.
global using OPL = Pelvedor.Services.ApplicationChangedEventArgs;
