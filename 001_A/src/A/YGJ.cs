// [YGJ(AllMembers = true)] is what the data connector copies in this folder write for [Preserve(AllMembers = true)];
// the alias makes YGJ the framework's Pelvedor.PreserveAttribute. Only the attribute name is aliased: YGJ as a type
// (IDataSource.2, IRequestHolder.4) is a request type.
global using YGJAttribute = Pelvedor.PreserveAttribute;
