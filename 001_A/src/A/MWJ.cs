// MWJ is the name that copies of the framework in this folder (AppState.Services in AppState.2, LijstDetail_Fragment,
// LTU, LocationsCMSListFragment, QRScan) give to the user location service: the alias makes both names one
// interface, Pelvedor.Services.IUserLocationService; the copies call its members by their own names.
global using MWJ = Pelvedor.Services.IUserLocationService;
