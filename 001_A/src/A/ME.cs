// ME is the name that another set of screen copies (CHOManualConfirmationTemplate and the framework's
// CheckoutManual, GVC, CCZ) gives to their base class, Pelvedor.WidgetBase; the alias makes both one class.
global using ME = Pelvedor.WidgetBase;
