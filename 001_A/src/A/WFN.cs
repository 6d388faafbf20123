// WFN is what copies of the framework in this folder call Pelvedor.DataModel.AMWebserviceOnFailedEventArgs: the
// args of NTN's (AMWebservice) UF (OnFailure) event, read for e.Exception; as ERJ.
global using WFN = Pelvedor.DataModel.AMWebserviceOnFailedEventArgs;
