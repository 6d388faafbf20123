// QML is the name that the same copies give to Pelvedor.LayoutDefinition, the parsed layout that
// LayoutTemplate.LoadDefinition returns; the alias makes both one class.
global using QML = Pelvedor.LayoutDefinition;
