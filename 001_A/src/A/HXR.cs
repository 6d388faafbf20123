// HXR is the bag of AWR (a copy of IAnalytics), the picked record of IItemSelectionListener and the one-or-list record
// of IContentCache's Refresh (as IContactsService.Add): the alias makes HXR the framework's Pelvedor.PropertyBag.
global using HXR = Pelvedor.PropertyBag;
