// KIJ is the name that the copy A/LTJ (of the gallery contract) gives to the delegate A.DataChangedHandler, raised
// when a load or refresh succeeded; the alias makes both one delegate.
global using KIJ = A.DataChangedHandler;
