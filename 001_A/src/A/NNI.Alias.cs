// NNI is the name that NAI (a copy of Pelvedor.DataManager) gives to a resolved relation path that a list caches
// (Relations, Filters, Field); A/NNI.cs, a repeat of that class, is left out, and the alias makes both names one
// class, Pelvedor.DataModel.AMRelation.
global using NNI = Pelvedor.DataModel.AMRelation;
