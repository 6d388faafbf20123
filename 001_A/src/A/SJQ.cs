// SJQ is the name that NJQ (a copy of Pelvedor.Widgets.LCUnlockControl, the base of the unlock views) gives to
// the screen that hosts an unlock view, Pelvedor.Widgets.LCUnlockController; the alias makes both one class.
global using SJQ = Pelvedor.Widgets.LCUnlockController;
