// XCU is the name that copies of the framework in this folder (NAI, QKU, DataTableMerger, IUB, CmsItemList) give
// to a list's column: the alias makes both names one class, Pelvedor.DataModel.AMDataField. The copies called its
// static GetDataType and GetDataTypeStringToFromWSParameter both BV.
global using XCU = Pelvedor.DataModel.AMDataField;
