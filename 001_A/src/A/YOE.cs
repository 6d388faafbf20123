// YOE is the name that copies of the framework in this folder (EQW, QYW, the chat connector copies) give to
// Pelvedor.ISupportsApplicationItem, the connector whose ApplicationItem the data-connector framework fills;
// the alias makes both one interface.
global using YOE = Pelvedor.ISupportsApplicationItem;
