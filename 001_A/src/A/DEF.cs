// [DEF(id)] is what copies of the framework in this folder write for [AMLayout(id)], the layout resource
// a screen shows (ZRF's [DEF, LEF] is HtmlViewActivity's [LayoutResource, ContentViewResource]); the
// alias makes DEF the framework's Pelvedor.UI.AMLayoutAttribute.
global using DEF = Pelvedor.UI.AMLayoutAttribute;
