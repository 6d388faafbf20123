// WWI is the name that IMI (a copy of Pelvedor.DataManager) gives to a list filter: the filters that a relation
// path resolves to, the filter kept in an item's arguments under prefix + list name, and the filter a list is
// narrowed with. The alias makes both names one interface, Pelvedor.IAMFilter.
global using WWI = Pelvedor.IAMFilter;
