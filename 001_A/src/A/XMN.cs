// XMN is the name that copies in this folder (AppEngine, KXL, WebService, the screens that resolve it per application id)
// give to Pelvedor.Services.IApplicationSettingsService; the alias makes both one type.
global using XMN = Pelvedor.Services.IApplicationSettingsService;
