// WX is the base of ZHH (A/A.12.cs), a copy of IAMNextPrevious (KEU CurrentCollection, WEU CurrentItem, SEU
// MakeSiblingApplicationItem), whose base is IAMUpdateable: the alias makes WX that interface.
global using WX = Pelvedor.IAMUpdateable;
