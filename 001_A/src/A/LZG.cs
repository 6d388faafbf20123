// LZG is Pelvedor.ApplicationItem: Core.IUserManager (a copy of IApplicationSettingsService) takes it where that takes
// the related item, Core.IApplicationManager (a copy of IApplicationService) as its current item, and XFX/EUG index it
// as an item's settings.
global using LZG = Pelvedor.ApplicationItem;
