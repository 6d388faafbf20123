// AppItem is what some screens of the framework write for the application item they show;
// the alias makes AppItem the framework's Pelvedor.ApplicationItem.
global using AppItem = Pelvedor.ApplicationItem;
