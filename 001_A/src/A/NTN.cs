// NTN is the name that copies of the framework in this folder (WebserviceDataProvider, CLASS4, NZN, CGN, ...) give
// to an app's web service call: the alias makes both names one class, Pelvedor.DataModel.AMWebservice.
global using NTN = Pelvedor.DataModel.AMWebservice;
