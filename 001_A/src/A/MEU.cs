// [MEU(id)] is what the VK screens (GMU, IKU, YKU) write for [AMLayout(id)], the layout resource a screen
// shows (YKU's [MEU, WEU] is HtmlViewActivity's layout and content view, as DEF and LEF); the alias makes MEU
// the framework's Pelvedor.UI.AMLayoutAttribute.
global using MEU = Pelvedor.UI.AMLayoutAttribute;
