// WAK is the name that copies of the transitions give to Pelvedor.Components.Animation.Transition.ITransition
// (one Animate(TransitionInfo) per effect); the alias makes both one interface.
global using WAK = Pelvedor.Components.Animation.Transition.ITransition;
