// WSV is the out result of CTV.T, a copy of IApplicationDeploymentService.ProcessUpdate: the alias makes WSV the
// framework's Pelvedor.DataModel.AMDeploymentInfo.
global using WSV = Pelvedor.DataModel.AMDeploymentInfo;
