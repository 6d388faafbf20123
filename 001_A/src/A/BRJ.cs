// BRJ is the name that copies of the framework in this folder give to a column of a CMS list,
// Pelvedor.DataModel.AMDataField (DataTypeId, Name; the data fields that a list's data service returns).
global using BRJ = Pelvedor.DataModel.AMDataField;
