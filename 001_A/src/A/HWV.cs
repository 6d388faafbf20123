// HWV is the name that the copy A/CFV (of the gallery contract) gives to the delegate A.DataChangedHandler (a refresh
// that succeeded); the alias makes both one delegate.
global using HWV = A.DataChangedHandler;
