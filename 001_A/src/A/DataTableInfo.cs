// DataTableInfo is the name that copies of the CMS data service (CMSListContentsHelper, CMSService,
// GoogleCMSServiceProvider, CommonDataModelAccess) give a list's table, the class of ApplicationInfo.DataTables:
// Pelvedor.DataModel.AMDataTable.
global using DataTableInfo = Pelvedor.DataModel.AMDataTable;
