// GJN is the name that copies of the framework in this folder (AppEngine, WebserviceDataProvider, IApplicationManager)
// give to the arguments of the application service's application change event (QIN.R): the alias makes it
// Pelvedor.Services.ApplicationChangedEventArgs (OldApplication, NewApplication).
global using GJN = Pelvedor.Services.ApplicationChangedEventArgs;
