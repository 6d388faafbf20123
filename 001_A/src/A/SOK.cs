// SOK is the name that IMI (a copy of Pelvedor.DataManager) gives to a resolved relation path that a list
// caches (its Relations, Filters and Field): the alias makes both names one class, Pelvedor.DataModel.AMRelation.
global using SOK = Pelvedor.DataModel.AMRelation;
