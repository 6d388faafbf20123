// BQC is the name that NJQ (a copy of Pelvedor.Widgets.LCUnlockControl, the base of the unlock views) gives to
// the lock it opens, Pelvedor.DataModel.ContentLock; the alias makes both one class.
global using BQC = Pelvedor.DataModel.ContentLock;
