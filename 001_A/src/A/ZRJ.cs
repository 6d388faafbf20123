// ZRJ is the deployment read from an update (IApplicationDataHandler.Load, XKA.D's row of the deployment table, with
// PushMessageEnabled): the alias makes ZRJ the framework's Pelvedor.DataModel.AMDeploymentInfo.
global using ZRJ = Pelvedor.DataModel.AMDeploymentInfo;
