// COK is the name that copies of the framework in this folder give to a column of a CMS list,
// Pelvedor.DataModel.AMDataField (the elements of CMSList.DataFields, with Id, Name and ForeignDataFieldId).
global using COK = Pelvedor.DataModel.AMDataField;
