// CHE is an entry of IUserSettingsStore.GetEntries, a copy of IUserSettingsManager whose GetAll returns
// Dictionary<string, StoredValue>: the alias makes CHE the class A.StoredValue.
global using CHE = A.StoredValue;
