// EIN is the name that copies in this folder (NXN, a copy of Pelvedor.Services.Location; FZN; ILocationService) give
// to Pelvedor.Services.RegionEventArgs, a region that the user entered or left; the alias makes both one class.
global using EIN = Pelvedor.Services.RegionEventArgs;
