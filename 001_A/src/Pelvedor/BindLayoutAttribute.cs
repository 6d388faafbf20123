// [BindLayout(id)] is what some screens write for [BindView(id)]: the member gets the layout's view of
// that id. The alias makes BindLayoutAttribute the framework's Pelvedor.BindViewAttribute.
global using BindLayoutAttribute = Pelvedor.BindViewAttribute;
