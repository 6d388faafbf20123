// YFN is the deployment that IApplicationDataProcessor.GetStatus and IPN.J read from the update's deployment table
// (usage, image and update urls): the alias makes YFN the framework's Pelvedor.DataModel.AMDeploymentInfo.
global using YFN = Pelvedor.DataModel.AMDeploymentInfo;
