// GEI is the name that a copy of the data-set cache interface (keyed by web service, as CLASS4 with NTN) gives to an
// app's web service call: the alias makes both names one class, Pelvedor.DataModel.AMWebservice.
global using GEI = Pelvedor.DataModel.AMWebservice;
