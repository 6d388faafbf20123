// PN is the name that a second set of screen copies (HBJ, DYJ, SEJ, VEJ, ...) gives to their base class,
// Pelvedor.WidgetBase: the alias makes both names one class. Its renamed members (YKT, VKT, ...) are named as the
// framework does in each file.
global using PN = Pelvedor.WidgetBase;
