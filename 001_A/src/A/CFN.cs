// CFN is what copies of the framework in this folder call Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs: the
// args of NTN's (AMWebservice) GF (OnSuccess) event; as VBH, YRJ.
global using CFN = Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs;
