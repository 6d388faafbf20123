// MTN is the name that copies of the framework in this folder give to an item's content lock,
// Pelvedor.DataModel.ContentLock (ApplicationItem.ContentLock; the lock screens take it in their constructors).
global using MTN = Pelvedor.DataModel.ContentLock;
