// LVJ is one row of DataContainer's CompliantQuery (a copy of Pelvedor.SettingsRows: a caption and its rows, with the
// same note on shared lists): the alias makes LVJ the framework's Pelvedor.SettingsRow.
global using LVJ = Pelvedor.SettingsRow;
