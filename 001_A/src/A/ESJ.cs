// ESJ is the name that copies of the framework in this folder give to the arguments of a completed call (a social
// service's Recommend and Comment report with them, as the framework's ISocialService does with CompletedEventArgs;
// a download's event hands them on): the alias makes both names one class, Pelvedor.CompletedEventArgs (as TCU).
global using ESJ = Pelvedor.CompletedEventArgs;
