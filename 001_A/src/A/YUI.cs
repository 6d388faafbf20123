// YUI is the name that other copies (ContentItem, a copy of Pelvedor.ApplicationItem, for its ContentLock; the framework's
// ContentLockWidget, as LCUnlockControl takes one) give to Pelvedor.DataModel.ContentLock, as LDL is for theirs; the alias
// makes both one class. YUI.Q of IMI is another name.
global using YUI = Pelvedor.DataModel.ContentLock;
