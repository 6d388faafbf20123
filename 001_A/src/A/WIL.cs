// WIL is the name that copies in this folder (AppEngine, a copy of MitaDexManager) give to
// Pelvedor.IPelvedorService, the application web service client; the alias makes both one type.
global using WIL = Pelvedor.IPelvedorService;
