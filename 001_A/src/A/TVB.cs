// TVB is the name that copies in this folder (MFZ, A.9, CHOManualConfirmationTemplate.2) give to Pelvedor.ExternalWebCall,
// the description of one outside web call; the alias makes both one class.
global using TVB = Pelvedor.ExternalWebCall;
