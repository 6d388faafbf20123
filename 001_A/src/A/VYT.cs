// VYT is the name that copies in this folder (WidgetCatalog, YSC, DOT) and Pelvedor's MediaPlayer give to
// Pelvedor.ApplicationItem; the alias makes both one class.
global using VYT = Pelvedor.ApplicationItem;
