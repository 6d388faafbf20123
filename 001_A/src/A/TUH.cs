// TUH is the name that the ICMSDataService and share-service copies (HYT, WFH, CDT) give to a CMS list: the alias makes
// both names one class, Pelvedor.CMSList.
global using TUH = Pelvedor.CMSList;
