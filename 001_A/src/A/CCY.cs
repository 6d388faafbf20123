// CCY is the name that a copy in this folder of AMSearchFilter (a filter paired with a search phrase) gives to
// Pelvedor.IAMFilter; the alias makes both one interface.
global using CCY = Pelvedor.IAMFilter;
