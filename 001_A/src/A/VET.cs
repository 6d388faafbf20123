// VET is the name that copies (AndroidPlatformService, DetailViewFragment, EAT, FacebookLoginManager, LTU,
// LastFmEventLoader; Pelvedor's XFT) give the device and settings facts: Pelvedor.SystemInfo (DataFolder,
// PlatformOS, ... by their names; the settings reads and writes under the names in Pelvedor/SystemInfo.Names.cs).
global using VET = Pelvedor.SystemInfo;
