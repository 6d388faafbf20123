// NTV is the argument of the first event of DTV (A/XDV.cs), a copy of Services.IApplicationService
// (CurrentApplicationChanged there): the alias makes NTV the framework's Pelvedor.Services.ApplicationChangedEventArgs.
global using NTV = Pelvedor.Services.ApplicationChangedEventArgs;
