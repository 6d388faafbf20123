// OHE (as a type) is the out result of GTR.N, a copy of IApplicationDeploymentService.ProcessUpdate: the alias makes it
// the framework's Pelvedor.DataModel.AMDeploymentInfo. DataListView's event OHE is a member of that name, not this type.
global using OHE = Pelvedor.DataModel.AMDeploymentInfo;
