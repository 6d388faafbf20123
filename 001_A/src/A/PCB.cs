// PCB is the name that copies of the framework (SOB, WDB, DrawingDataProvider, _ExtensionRegex) give to
// Pelvedor.CMSList, a content list with its definition and fields; the alias makes both one class (as LJL).
global using PCB = Pelvedor.CMSList;
