// MLC without type arguments is the out result of TJC.G, a copy of IApplicationDeploymentService.ProcessUpdate (as GTR.N
// with OHE): the alias makes it the framework's Pelvedor.DataModel.AMDeploymentInfo. MLC<C, Z> is another class.
global using MLC = Pelvedor.DataModel.AMDeploymentInfo;
