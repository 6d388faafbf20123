// KOV is the name that the IShakerService copy in A/DOV.cs gives to a shake (invitation) entry: the alias makes both
// names one class, Pelvedor.Services.ShakeInfo.
global using KOV = Pelvedor.Services.ShakeInfo;
