// UOB is the Settings of VOB, a copy in this folder of Pelvedor.DWZoomOption (settings, zoom mode, zoom factor,
// phone and tablet columns): the alias makes UOB the framework's DWGuiZoomMode.
global using UOB = Pelvedor.DWGuiZoomMode;
