// [SNU(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes SNU the framework's Pelvedor.PreserveAttribute.
global using SNU = Pelvedor.PreserveAttribute;
