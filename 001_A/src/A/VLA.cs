// VLA is the argument of the second event of RKA (A/__MZP.cs), a copy of Services.IApplicationService
// (CurrentApplicationItemChanged there): the alias makes VLA the framework's
// Pelvedor.Services.ApplicationItemChangedEventArgs.
global using VLA = Pelvedor.Services.ApplicationItemChangedEventArgs;
