// CJQ is one row of E.cs's ContentGroup (a copy of Pelvedor.SettingsRows: a caption and its rows): the alias makes CJQ
// the framework's Pelvedor.SettingsRow.
global using CJQ = Pelvedor.SettingsRow;
