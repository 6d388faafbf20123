// MAJ is the name that the copy A/QDO (of the location service) gives to Pelvedor.Services.RegionEventArgs, a region
// that the user entered or left; the alias makes both one class.
global using MAJ = Pelvedor.Services.RegionEventArgs;
