// ARC is the name that copies in this folder (EWB, KWB) give to Pelvedor.DataModel.AMUserSetting, one stored user
// setting; the alias makes both one class.
global using ARC = Pelvedor.DataModel.AMUserSetting;
