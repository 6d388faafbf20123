// HD is what GIU hands the item to before it looks one up (if (this is HD handler) handler.ApplicationItem = item), as
// ZGN does for EYL: the alias makes HD the framework's Pelvedor.ISupportsApplicationItem.
global using HD = Pelvedor.ISupportsApplicationItem;
