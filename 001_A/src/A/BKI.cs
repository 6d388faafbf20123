// BKI is the name that NAI, NNI and gazzo_ (copies of Pelvedor.DataManager, AMRelation and the filter factory) give
// to a list filter: the alias makes both names one interface, Pelvedor.IAMFilter.
global using BKI = Pelvedor.IAMFilter;
