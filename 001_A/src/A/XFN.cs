// XFN is the name that copies in this folder (GTN, a copy of WSDataTable; WebserviceDataProvider; IContentCache) give
// to Pelvedor.DataModel.AMDataTable; the alias makes both one class.
global using XFN = Pelvedor.DataModel.AMDataTable;
