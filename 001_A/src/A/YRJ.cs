// YRJ is the name that copies of the framework (VVA, Pelvedor's DAN) give to the arguments of a web service's success
// event: the alias makes both names one class, Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs.
global using YRJ = Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs;
