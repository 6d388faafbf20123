// OO is the name that the screens of this folder (MZN, EKL, ChangePasswordController, ...) give to their base class,
// Pelvedor.WidgetBase: the alias makes both names one class. Its renamed members are named as the framework does in
// each file (HVL ActivityDidWire, UNN AMSetupControls, EVL/UVL OnShow/OnHide, YIN Context or FindControl, ...).
global using OO = Pelvedor.WidgetBase;
