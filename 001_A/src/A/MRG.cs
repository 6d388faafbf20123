// MRG is the argument of Core.IApplicationManager's first event (a copy of IApplicationService, whose first event is
// CurrentApplicationChanged): the alias makes MRG that class.
global using MRG = Pelvedor.Services.ApplicationChangedEventArgs;
