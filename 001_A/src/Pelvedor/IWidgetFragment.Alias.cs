// The framework names a fragment that shows an application item IWidgetFragment; the type is ISupportsApplicationItem.
global using IWidgetFragment = Pelvedor.ISupportsApplicationItem;
