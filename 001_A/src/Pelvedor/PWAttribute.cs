// [PW] is the name that copies of the framework give to WidgetAttribute; the alias makes both one
// attribute, so that MitaDexManager.RegisterClasses registers the class as a view of the widget
// (the first class registered for a name and id is kept).
global using PWAttribute = Pelvedor.WidgetAttribute;
