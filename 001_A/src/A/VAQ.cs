// VAQ is the item that ISocialService recommends or comments on beside a list (SAQ, CMSList) and a content item, as
// IShareService does with PKR, CMSListContent and GKR; the alias makes VAQ the framework's Pelvedor.ApplicationItem.
global using VAQ = Pelvedor.ApplicationItem;
