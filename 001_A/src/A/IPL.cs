// IPL is the name that copies of the framework in this folder give to Pelvedor.CompletedEventArgs (Error,
// Cancelled, Updates of a finished update run); the alias makes both names one class.
global using IPL = Pelvedor.CompletedEventArgs;
