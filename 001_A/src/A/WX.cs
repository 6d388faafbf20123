// WX is the base of ZHH (A/FrameworkContractCopies.cs), a copy of IAMNextPrevious (KEU CurrentCollection, WEU CurrentItem, SEU
// MakeSiblingApplicationItem), whose base is IAMUpdateable: the alias makes WX that interface.
global using WX = Pelvedor.IAMUpdateable;
