// NJ is the base of IListSource (A/Interfaces.cs), a copy of IAMNextPrevious (Items CurrentCollection, SelectedItem
// CurrentItem, GetDetail MakeSiblingApplicationItem), whose base is IAMUpdateable: the alias makes NJ that interface.
global using NJ = Pelvedor.IAMUpdateable;
