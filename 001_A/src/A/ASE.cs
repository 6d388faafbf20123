// ASE is the name that copies of the framework in this folder give to the request that failed (the third
// argument of a feed's failure handler JJE, as in Pelvedor.DidUpdateFailedEventHandler, and of a cache download's
// failure callback): the alias makes both names one interface, Pelvedor.IDataRequest (as UFI).
global using ASE = Pelvedor.IDataRequest;
