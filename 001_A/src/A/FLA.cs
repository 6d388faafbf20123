// FLA is the argument of the first event of RKA (A/__MZP.cs), a copy of Services.IApplicationService
// (CurrentApplicationChanged there): the alias makes FLA the framework's Pelvedor.Services.ApplicationChangedEventArgs.
global using FLA = Pelvedor.Services.ApplicationChangedEventArgs;
