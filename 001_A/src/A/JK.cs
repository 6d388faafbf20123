// JK is the name that copies of the framework in this folder give to Pelvedor.Environment, the holder of the
// shared enums (ChartType, ContentLockType, DataListView, AuthorizationLevel, ...); the alias makes both one class.
global using JK = Pelvedor.Environment;
