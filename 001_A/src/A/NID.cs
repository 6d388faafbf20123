// NID is the name that copies of the framework in this folder (YIC, HCD, MEC, QEC, RCC.xml) give to an item of the
// app's tree: the alias makes both names one class, Pelvedor.ApplicationItem.
global using NID = Pelvedor.ApplicationItem;
