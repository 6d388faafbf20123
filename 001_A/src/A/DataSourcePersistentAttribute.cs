// [DataSourcePersistent(AllMembers = true)] is what the data connectors QYL, DNL and LNL write where the framework's
// data connectors write [Preserve(AllMembers = true)]; the alias makes it Pelvedor.PreserveAttribute, as DK.
global using DataSourcePersistentAttribute = Pelvedor.PreserveAttribute;
