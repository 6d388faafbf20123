// [Wire(id)] is what some screens write for [BindView(id)]: the property holds the view with that resource id
// of the screen's layout. The alias makes WireAttribute the framework's Pelvedor.BindViewAttribute.
global using WireAttribute = Pelvedor.BindViewAttribute;
