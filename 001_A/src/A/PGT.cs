// PGT is the name that copies of the framework in this folder (LDU, LOT, XZJ, ChatAvailableUsersController, ...) give
// to an app's web service call, as NTN is elsewhere: the alias makes both names one class,
// Pelvedor.DataModel.AMWebservice.
global using PGT = Pelvedor.DataModel.AMWebservice;
