// XND is the name that copies in this folder (IContentSharer, ICmsContentManager, XBJ, CID) give to Pelvedor.CMSList;
// the alias makes both one class.
global using XND = Pelvedor.CMSList;
