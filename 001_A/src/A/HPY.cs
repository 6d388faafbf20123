// HPY is the name that copies of the framework in this folder give to its application item; the alias
// makes both names one class, Pelvedor.ApplicationItem.
global using HPY = Pelvedor.ApplicationItem;
