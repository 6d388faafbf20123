// LJL is the name that copies of the framework in this folder give to Pelvedor.CMSList, a content list
// with its definition (Id, Name, DataTableId, fields); the alias makes both names one class.
global using LJL = Pelvedor.CMSList;
