// ECT is the name that the IShakerService copy in A/DCT.cs gives to a shake (invitation) entry: the alias makes both
// names one class, Pelvedor.Services.ShakeInfo.
global using ECT = Pelvedor.Services.ShakeInfo;
