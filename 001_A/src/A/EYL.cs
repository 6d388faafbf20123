// EYL is the name that copies of the framework in this folder give to a class that is handed its application item
// (ZGN sets it on every provider that has it): the alias makes both names one interface, Pelvedor.ISupportsApplicationItem.
global using EYL = Pelvedor.ISupportsApplicationItem;
