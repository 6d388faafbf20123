// ERJ is the name that VVA, the copy of Pelvedor.Logic.WebServiceLogic, gives to the arguments of a web service's failure
// event: the alias makes both names one class, Pelvedor.DataModel.AMWebserviceOnFailedEventArgs.
global using ERJ = Pelvedor.DataModel.AMWebserviceOnFailedEventArgs;
