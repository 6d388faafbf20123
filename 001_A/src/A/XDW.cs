// XDW is the name that a copy of the location service in this folder gives to Pelvedor.Services.RegionEventArgs, a
// region that the user entered or left; the alias makes both one class.
global using XDW = Pelvedor.Services.RegionEventArgs;
