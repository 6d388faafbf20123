// QYR is the argument of the second event of CTR, a copy of Services.IApplicationService (CurrentApplicationItemChanged
// there): the alias makes QYR the framework's Pelvedor.Services.ApplicationItemChangedEventArgs.
global using QYR = Pelvedor.Services.ApplicationItemChangedEventArgs;
