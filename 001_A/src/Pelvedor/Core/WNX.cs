// WNX is the status that Core's IApplicationInstaller (a copy of A's IApplicationDataProcessor) reads from an
// application's deployment: the alias makes WNX the framework's Pelvedor.DataModel.AMDeploymentInfo (as YFN).
global using WNX = Pelvedor.DataModel.AMDeploymentInfo;
