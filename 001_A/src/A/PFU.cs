// PFU is the argument of GOU.Z (A/FrameworkContractCopies.cs), GOU being a copy of IApplicationService whose second event is
// CurrentApplicationItemChanged: the alias makes PFU that class.
global using PFU = Pelvedor.Services.ApplicationItemChangedEventArgs;
