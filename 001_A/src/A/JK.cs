// JK is the name that copies of the framework give to Pelvedor.Environment (JK.ChartType, JK.DataListView,
// JK.AuthorizationLevel, JK.ContentLockType); the alias makes both one class.
global using JK = Pelvedor.Environment;
