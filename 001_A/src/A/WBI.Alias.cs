// WBI is the name that copies of the framework in this folder (5CE871_1's WebserviceDataSource) give to the app's web
// service; the alias makes both names one class, Pelvedor.DataModel.AMWebservice (A/WBI.cs, a copy of it, is left out: README).
global using WBI = Pelvedor.DataModel.AMWebservice;
