// CEJ is the out result of IDataImporter.Load, a copy of IApplicationDeploymentService.ProcessUpdate: the alias makes
// CEJ the framework's Pelvedor.DataModel.AMDeploymentInfo.
global using CEJ = Pelvedor.DataModel.AMDeploymentInfo;
