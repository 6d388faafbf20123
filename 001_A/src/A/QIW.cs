// QIW is one row of HIW's list (HIW is a copy of Pelvedor.SettingsRows: a caption and its rows): the alias makes QIW the
// framework's Pelvedor.SettingsRow.
global using QIW = Pelvedor.SettingsRow;
