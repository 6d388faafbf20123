// GradientColorDrawable is the name that the copy A/ChildDrawable (of UIGradientSelector) gives to
// Pelvedor.Helpers.UIGradientDrawable, a drawable filled with a colour gradient; the alias makes both one class.
global using GradientColorDrawable = Pelvedor.Helpers.UIGradientDrawable;
