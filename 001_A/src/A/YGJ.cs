// [YGJ(AllMembers = true)] is what the data connector copies in this folder write for [Preserve(AllMembers = true)];
// the alias makes YGJ the framework's Pelvedor.PreserveAttribute.
global using YGJ = Pelvedor.PreserveAttribute;
