// LDL is the name that copies of the framework in this folder (Block, ContentLockView and the lock views NHF, IHF,
// MHF, OHF) give to an item's content lock, ApplicationItem.ContentLock: the alias makes both names one class,
// Pelvedor.DataModel.ContentLock. The copies' member names (D for Unlock and for DidUnlock) are not given here.
global using LDL = Pelvedor.DataModel.ContentLock;
