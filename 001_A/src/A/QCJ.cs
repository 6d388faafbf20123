// QCJ is the name that a copy in this folder (of the gallery or data contracts) gives to the delegate A.FailedHandler,
// raised with the exception when a load or refresh failed; the alias makes both one delegate.
global using QCJ = A.FailedHandler;
