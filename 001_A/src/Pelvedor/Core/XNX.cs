// XNX is the name that Core's IExternalCall (a copy of ISocialProvider, its callbacks those of Like and Comment)
// gives to Pelvedor.CompletedEventArgs; the alias makes both one class (as ESJ, IPL).
global using XNX = Pelvedor.CompletedEventArgs;
