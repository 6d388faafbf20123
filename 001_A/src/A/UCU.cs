// [UCU] is the name that a copy of the framework (SBI, whose scan hands it to FGI, that is Widget.RegisterView)
// gives to WidgetAttribute; the alias makes both one attribute, so that MitaDexManager.RegisterClasses
// registers the class as a view of the widget (the first class registered for a name and id is kept).
global using UCU = Pelvedor.WidgetAttribute;
