// TIP is one row of YIP's list (A/FrameworkContractCopies.cs; YIP is a copy of Pelvedor.SettingsSection, Caption and Settings) and the base of
// SwitchMenuItem, a switch row: the alias makes TIP the framework's Pelvedor.SettingsRow.
global using TIP = Pelvedor.SettingsRow;
