// [InjectView(id)] is what some screens write for [BindView(id)]: the property holds the view with that resource id
// of the screen's layout. The alias makes InjectViewAttribute the framework's Pelvedor.BindViewAttribute.
global using InjectViewAttribute = Pelvedor.BindViewAttribute;
