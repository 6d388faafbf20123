// XGT is the name that copies of the framework in this folder give to the application item (ControllerType,
// ContentLock, Widget, ParentID, DP, indexer); the alias makes both names one class, Pelvedor.ApplicationItem.
// (A/XGT.cs held a delegate of the same name that nothing calls; it is named KGTHandler there.)
global using XGT = Pelvedor.ApplicationItem;
