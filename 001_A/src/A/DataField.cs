// DataField is the name that copies of the CMS data service (CMSListContentsHelper, CMSService,
// GoogleCMSServiceProvider, Engine/WebService, Pelvedor/Formatter) give a list's column, the class of
// ApplicationInfo.DataFields: Pelvedor.DataModel.AMDataField.
global using DataField = Pelvedor.DataModel.AMDataField;
