// ZCZ is the base of HCZ, a copy of IAdProvider (a banner and an ad cell built with Action<View, Activity>; PCZ in A.9
// implements both): the alias makes ZCZ the framework's Pelvedor.IAdProviderBase.
global using ZCZ = Pelvedor.IAdProviderBase;
