// MOY is Pelvedor.ApplicationItem: IUserManager in A/Scripting.cs (a copy of IApplicationSettingsService, as Core.IUserManager) takes it where that takes an ApplicationItem (LZG in Core.IUserManager); the alias makes both one class.
global using MOY = Pelvedor.ApplicationItem;
