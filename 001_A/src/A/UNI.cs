// UNI is the name that NAI and gazzo_ (copies of Pelvedor.DataManager and of its filter factory) give to a
// relation between two lists (LocalColumn, ForeignColumn, the foreign list): the alias makes both names one
// class, Pelvedor.DataModel.AMForeignKey. The copies called its ForeignCMSList T.
global using UNI = Pelvedor.DataModel.AMForeignKey;
