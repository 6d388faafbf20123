// XDL is the name that XVN, THN, IYL and ISL (copies of the framework's list screens) give to a list filter: the
// alias makes both names one interface, Pelvedor.IAMFilter (its Z is Function, G IsEmpty).
global using XDL = Pelvedor.IAMFilter;
