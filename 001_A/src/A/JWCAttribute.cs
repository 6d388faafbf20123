// [JWC] is the name that copies of the framework give to WidgetAttribute: every class that carries it is a screen
// (the ad views of A.9.cs, CommentProvider, HSC, OSC, Pelvedor.CheckoutManual); the alias makes both one attribute,
// so that MitaDexManager.RegisterClasses registers the class as a view (the first class registered for a name and id
// is kept).
global using JWCAttribute = Pelvedor.WidgetAttribute;
