// SEI is the name that the IApplicationService copy ZRV (and XPV, JXV) give to the application item; the alias
// makes both names one class, Pelvedor.ApplicationItem.
global using SEI = Pelvedor.ApplicationItem;
