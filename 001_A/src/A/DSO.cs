// DSO is the name that copies in this folder (ZDO, a copy of IUIService's modal views, and NMO) give to
// Pelvedor.ApplicationItem; the alias makes both one class.
global using DSO = Pelvedor.ApplicationItem;
