// GGV is the argument of the first event of ZRV, a copy of Pelvedor.Services.IApplicationService (its
// CurrentApplicationChanged); the alias makes both names one class.
global using GGV = Pelvedor.Services.ApplicationChangedEventArgs;
