// OIJ is the name that the copy A/LTJ (of the gallery contract) gives to the delegate A.FailedHandler, raised with
// the exception when a load or refresh failed; the alias makes both one delegate.
global using OIJ = A.FailedHandler;
