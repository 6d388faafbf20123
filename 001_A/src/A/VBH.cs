// VBH is the name that the copy A/PagedDataSetResult (of AMWebserviceNextPageOnSuccessEventArgs) gives to its base,
// Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs; the alias makes both one class.
global using VBH = Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs;
