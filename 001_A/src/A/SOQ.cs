// SOQ is the name that the copy A/IExternalWebCaller.3 (of IExternalWebCallExecutor) gives to Pelvedor.ExternalWebCall;
// the alias makes both one class.
global using SOQ = Pelvedor.ExternalWebCall;
