// DWL is the name that a copy in this folder (of IExternalWebCallExecutor or its users) gives to Pelvedor.ExternalWebCall,
// the description of one outside web call; the alias makes both one class.
global using DWL = Pelvedor.ExternalWebCall;
