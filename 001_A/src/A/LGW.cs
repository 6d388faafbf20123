// LGW is the list definition of IDataListControl (a copy of IAMFilter) and of IJW's list look-ups;
// the alias makes LGW the framework's Pelvedor.CMSList.
global using LGW = Pelvedor.CMSList;
