// [LEF(id)] is what copies of the framework in this folder write for [AMRootID(id)], the view of a
// screen's layout that holds its content; the alias makes LEF the framework's Pelvedor.UI.AMRootIDAttribute.
global using LEF = Pelvedor.UI.AMRootIDAttribute;
