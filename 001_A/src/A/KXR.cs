// KXR is the name that the copy A/FHR (of IExternalWebCallExecutor) gives to Pelvedor.ExternalWebCall; the alias makes
// both one class.
global using KXR = Pelvedor.ExternalWebCall;
