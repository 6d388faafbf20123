// HBA is the symbol that FBA's scope makes for a property of its scriptable source (new HBA(properties, name, type)):
// the alias makes HBA the framework's Pelvedor.Scripting.Internals.PropertyVariableSymbol.
global using HBA = Pelvedor.Scripting.Internals.PropertyVariableSymbol;
