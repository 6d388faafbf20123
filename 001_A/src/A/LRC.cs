// LRC is the name that copies in this folder (AKC's IExternalWebCallService, JYQ) give to Pelvedor.ExternalWebCall,
// the description of one outside web call; the alias makes both one class.
global using LRC = Pelvedor.ExternalWebCall;
