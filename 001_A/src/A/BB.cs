// BB is the name that the screens whose hidden strings are HRV's (CustomerCardWidgetController, QRCodeScannerPage,
// ShoppingCartItemFragment, ...) give to their base class, Pelvedor.WidgetBase: the alias makes both names one class.
// Its renamed members are named as the framework does in each file (IIW ActivityDidWire, GWW AMSetupControls, GYE/YYE
// OnShow/OnHide, NWW Finish, TDW Context, FindControl, GetRootViewAs, SetResult or ShowChild by use).
global using BB = Pelvedor.WidgetBase;
