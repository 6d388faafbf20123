// PFJ is the name that the IShakerService copy in A/CDO.cs gives to a shake (invitation) entry: the alias makes both
// names one class, Pelvedor.Services.ShakeInfo.
global using PFJ = Pelvedor.Services.ShakeInfo;
