// SXH is the name that copies of the framework in this folder give to its application item (the old and new item of
// ApplicationItemChangedEventArgs, the item of PreInitializeWidget, a widget with a VariableName); the alias makes
// both names one class, Pelvedor.ApplicationItem.
global using SXH = Pelvedor.ApplicationItem;
