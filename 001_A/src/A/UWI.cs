// UWI is the argument of IApplicationManager's second event (IApplicationManager being a copy of IApplicationService,
// whose second event is CurrentApplicationItemChanged) and of IUpdateNotifier.Updated: the alias makes UWI that class.
global using UWI = Pelvedor.Services.ApplicationItemChangedEventArgs;
