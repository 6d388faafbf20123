// JZV is the name that the copy A/FQV (of IExternalWebCallExecutor) gives to Pelvedor.ExternalWebCall; the alias makes
// both one class.
global using JZV = Pelvedor.ExternalWebCall;
