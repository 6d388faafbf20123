// AGH is the base of IRatingService, a copy of IAdProvider (the two builds with Action<View, Activity>): the alias makes
// AGH the framework's Pelvedor.IAdProviderBase.
global using AGH = Pelvedor.IAdProviderBase;
