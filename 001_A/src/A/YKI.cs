// YKI is the name that NAI and gazzo_ (copies of Pelvedor.DataManager and of its filter factory) give to the
// filter on one field: the alias makes both names one class, Pelvedor.AMFieldFilter.
global using YKI = Pelvedor.AMFieldFilter;
