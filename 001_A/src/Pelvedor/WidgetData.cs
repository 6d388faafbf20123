// WidgetData is what some screens and data sources of other versions write for the application item
// they serve (its id, parent, widget id, caption, properties, children); the alias makes WidgetData the
// framework's Pelvedor.ApplicationItem.
global using WidgetData = Pelvedor.ApplicationItem;
