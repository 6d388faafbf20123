// XWL is the name that the IShakerService copy in A/MC.cs gives to a shake (invitation) entry: the alias makes both
// names one class, Pelvedor.Services.ShakeInfo.
global using XWL = Pelvedor.Services.ShakeInfo;
