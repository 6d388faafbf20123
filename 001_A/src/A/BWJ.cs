// [BWJ(id)] is what copies of the framework in this folder write for [AMLayoutID(id)], the view id of a
// property; the alias makes BWJ the framework's Pelvedor.UI.AMLayoutIDAttribute.
global using BWJ = Pelvedor.UI.AMLayoutIDAttribute;
