// GPL is the name that copies of the framework in this folder give to the application item; the alias makes
// both names one class, Pelvedor.ApplicationItem (A/GPL.cs, an older copy of that class, is left out: README).
global using GPL = Pelvedor.ApplicationItem;
