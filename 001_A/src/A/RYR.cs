// RYR is the argument of the first event of CTR, a copy of Services.IApplicationService (installed applications, current
// application and item, update check times, then CurrentApplicationChanged and CurrentApplicationItemChanged): the alias
// makes RYR the framework's Pelvedor.Services.ApplicationChangedEventArgs.
global using RYR = Pelvedor.Services.ApplicationChangedEventArgs;
