// SKH is the data element that DataElementBinding is made from (Name, DisplayName, IsNullable, DataTypeId), as the
// framework's ControlDataBinding(AMDataField definition): the alias makes SKH Pelvedor.DataModel.AMDataField.
global using SKH = Pelvedor.DataModel.AMDataField;
