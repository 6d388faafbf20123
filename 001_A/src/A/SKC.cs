// SKC is the name that the IShakerService copy in A/ANQ.cs.cs gives to a shake (invitation) entry: the alias makes both
// names one class, Pelvedor.Services.ShakeInfo.
global using SKC = Pelvedor.Services.ShakeInfo;
