// CQT is the out result of WUT.Q, a copy of IApplicationDeploymentService.ProcessUpdate (as GTR.N with OHE): the alias makes
// it the framework's Pelvedor.DataModel.AMDeploymentInfo.
global using CQT = Pelvedor.DataModel.AMDeploymentInfo;
