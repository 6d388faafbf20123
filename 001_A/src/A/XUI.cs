// XUI is the name that NAI (a copy of Pelvedor.DataManager) gives to a web-service column, whose Path a bracket
// filter matches: the alias makes both names one class, Pelvedor.DataModel.WSDataField.
global using XUI = Pelvedor.DataModel.WSDataField;
