// WOT is the name that copies in this folder (ILocationService, QRScan) give to Pelvedor.Services.RegionEventArgs,
// a region that the user entered or left; the alias makes both one class.
global using WOT = Pelvedor.Services.RegionEventArgs;
