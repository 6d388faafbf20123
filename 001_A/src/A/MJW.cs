// MJW is the update information of FRW.J and RQW.J (the deployment row, PushMessageEnabled, usage, image and update
// urls): the alias makes MJW the framework's Pelvedor.DataModel.AMDeploymentInfo.
global using MJW = Pelvedor.DataModel.AMDeploymentInfo;
