// XCD is the name that copies of the framework in this folder (UQD, YID and the data providers XRM, ZRM, ORM, GRM, IRM,
// SRM) give to an item of the app's tree: the alias makes both names one class, Pelvedor.ApplicationItem.
global using XCD = Pelvedor.ApplicationItem;
