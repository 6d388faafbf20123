// ZFE is the base of DFE, a copy of IAdProvider (a banner and an ad cell built with Action<View, Activity>): the alias
// makes ZFE the framework's Pelvedor.IAdProviderBase.
global using ZFE = Pelvedor.IAdProviderBase;
