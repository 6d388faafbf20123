// [ContentViewResource(id)] is what some screens write for [AMRootID(id)]: the view of the layout that
// holds the screen's content. The alias makes ContentViewResourceAttribute the framework's
// Pelvedor.UI.AMRootIDAttribute.
global using ContentViewResourceAttribute = Pelvedor.UI.AMRootIDAttribute;
