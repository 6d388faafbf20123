// EYL is the name the copies (ZGN, XVN, WebService, HLL, ...) give to a class that takes the application item it
// serves: the alias makes both names one interface, Pelvedor.ISupportsApplicationItem.
global using EYL = Pelvedor.ISupportsApplicationItem;
