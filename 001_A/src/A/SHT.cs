// SHT is the filter of IOJ (a copy of DataModel.AMRelation: Relations, Filters, Field), the out filters of the key-chain
// look-up that AMDataField.FindField calls (as ComponentModel.ResolveKeyChain) and MQJ's max-rows filter, whose Function
// it applies to each row: the alias makes SHT the framework's Pelvedor.IAMFilter (as XDL and WWI).
global using SHT = Pelvedor.IAMFilter;
