// DID is the name that A/U.cs (IDataCache, a copy of ISyncStore in CLASS4) gives to the webservice whose data is cached, AMWebservice (as NTN); the alias makes both one class.
global using DID = Pelvedor.DataModel.AMWebservice;
