// GRZ is the Settings of ColumnLayoutSettings, a copy in this folder of Pelvedor.DWZoomOption (settings, zoom mode,
// zoom factor, phone and tablet columns): the alias makes GRZ the framework's DWGuiZoomMode.
global using GRZ = Pelvedor.DWGuiZoomMode;
