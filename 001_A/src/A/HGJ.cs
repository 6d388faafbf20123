// HGJ is the name that copies of the framework in this folder give to a stored settings value (the values that
// IApplicationParameters, a copy of IUserSettingsManager, hands out by key in GetAll): the alias makes both names
// one class, A.StoredValue.
global using HGJ = A.StoredValue;
