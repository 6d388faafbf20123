// ZPZ is one row of DPZ's list (DPZ is a copy of Pelvedor.SettingsRows; SwitchCell and ToggleCell derive from it):
// the alias makes ZPZ the framework's Pelvedor.SettingsRow.
global using ZPZ = Pelvedor.SettingsRow;
