// SAQ is the name that copies in this folder (IPrefetcher, IContentRepository, IListFilter, ISocialService) give to
// Pelvedor.CMSList, a list definition; the alias makes both one class.
global using SAQ = Pelvedor.CMSList;
