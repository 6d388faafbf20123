// [ZAD(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes ZAD the framework's Pelvedor.PreserveAttribute.
global using ZAD = Pelvedor.PreserveAttribute;
