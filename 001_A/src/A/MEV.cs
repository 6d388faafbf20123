// MEV is the name that copies of the framework in this folder give to Pelvedor.SettingsRow, the element of a
// SettingsRows copy (a caption or name and a list of rows): the alias makes both names one class.
global using MEV = Pelvedor.SettingsRow;
