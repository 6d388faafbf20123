// IUT is the argument of the first event of DUT, a copy of Services.IApplicationService (CurrentApplicationChanged there):
// the alias makes IUT the framework's Pelvedor.Services.ApplicationChangedEventArgs.
global using IUT = Pelvedor.Services.ApplicationChangedEventArgs;
