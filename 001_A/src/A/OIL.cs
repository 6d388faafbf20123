// OIL is the name that copies in this folder (AppEngine, a copy of MitaDexManager, and the screens that resolve it)
// give to Pelvedor.IPelvedorUsageService, the usage web service client; the alias makes both one type.
global using OIL = Pelvedor.IPelvedorUsageService;
