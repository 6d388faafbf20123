// MUT is the argument of the second event of DUT, a copy of Services.IApplicationService (CurrentApplicationItemChanged
// there): the alias makes MUT the framework's Pelvedor.Services.ApplicationItemChangedEventArgs.
global using MUT = Pelvedor.Services.ApplicationItemChangedEventArgs;
