// EJN is the name that copies of the framework in this folder (AppEngine, VisitPublication, NZN, IApplicationManager)
// give to the arguments of the application service's item change event (QIN.W): the alias makes it
// Pelvedor.Services.ApplicationItemChangedEventArgs (OldApplicationItem, NewApplicationItem, Arguments).
global using EJN = Pelvedor.Services.ApplicationItemChangedEventArgs;
