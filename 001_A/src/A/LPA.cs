// LPA is the name that copies of the framework in this folder (VVA, QueryWebService, the ORA data provider, Pelvedor's DAN)
// give to a web service of the app: the alias makes both names one class, Pelvedor.DataModel.AMWebservice.
global using LPA = Pelvedor.DataModel.AMWebservice;
