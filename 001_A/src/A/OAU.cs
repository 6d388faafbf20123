// OAU is the handler of ZWU's second event (A/FrameworkContractCopies.cs; ZWU copies IPhotoSource, whose UpdateFailed carries a
// DataSourceUpdateFailedEventHandler): the alias makes OAU that delegate.
global using OAU = Pelvedor.DataSourceUpdateFailedEventHandler;
