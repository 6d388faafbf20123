// CP is the name that copies of the framework in this folder give to Pelvedor.Environment, the holder of the
// shared enums (DataProviderMethod, AuthorizationLevel, ...); the alias makes both one class. (XFX and
// InternalRewards use CP for a list cell of their own, not this.)
global using CP = Pelvedor.Environment;
