// [LayoutResource(id)] is what some screens write for [AMLayout(id)]: the layout resource the screen
// class shows. The alias makes LayoutResourceAttribute the framework's Pelvedor.UI.AMLayoutAttribute.
global using LayoutResourceAttribute = Pelvedor.UI.AMLayoutAttribute;
