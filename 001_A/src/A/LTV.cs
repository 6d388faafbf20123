// LTV is the argument of the second event of DTV (A/XDV.cs), a copy of Services.IApplicationService
// (CurrentApplicationItemChanged there): the alias makes LTV the framework's
// Pelvedor.Services.ApplicationItemChangedEventArgs.
global using LTV = Pelvedor.Services.ApplicationItemChangedEventArgs;
