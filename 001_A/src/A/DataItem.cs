// DataItem is the name that copies of another framework version in this folder (Extensions, FacebookLoginController,
// and the data sources left out as repeats) give to an application item: the alias makes both names one class,
// Pelvedor.ApplicationItem (DataItem<T>, a list row of other copies, is another type).
global using DataItem = Pelvedor.ApplicationItem;
