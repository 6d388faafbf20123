// UFU is the argument of GOU.J (A/FrameworkContractCopies.cs), GOU being a copy of IApplicationService whose first event is
// CurrentApplicationChanged: the alias makes UFU that class.
global using UFU = Pelvedor.Services.ApplicationChangedEventArgs;
