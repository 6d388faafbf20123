// [WidgetBinding(id)] is what screens of an older framework version write for [BindView(id)]: the property
// holds the view with that resource id of the screen's layout. The alias makes WidgetBindingAttribute the
// framework's Pelvedor.BindViewAttribute.
global using WidgetBindingAttribute = Pelvedor.BindViewAttribute;
