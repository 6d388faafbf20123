// IRG is the argument of Core.IApplicationManager's second event (a copy of IApplicationService, whose second event is
// CurrentApplicationItemChanged) and of INotificationSource's one event (as the framework's OnReplaceApplicationItem).
global using IRG = Pelvedor.Services.ApplicationItemChangedEventArgs;
