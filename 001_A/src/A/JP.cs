// JP is the name that copies of the framework in this folder give to Pelvedor.Environment, the holder of
// the shared enums (DataProviderMethod, AuthorizationLevel, DataListView, ...); the alias makes both one class.
global using JP = Pelvedor.Environment;
