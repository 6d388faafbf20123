// LG is the name that a set of screen copies (XTJ a ChangePasswordController, STJ an LCUnlockController,
// MessageDetailController) gives to their base class, Pelvedor.WidgetBase; the alias makes both one class.
global using LG = Pelvedor.WidgetBase;
