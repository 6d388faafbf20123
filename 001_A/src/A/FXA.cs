// FXA is the name that a copy in this folder (of the gallery or data contracts) gives to the delegate
// A.DataChangedHandler, raised when a load or refresh succeeded; the alias makes both one delegate.
global using FXA = A.DataChangedHandler;
