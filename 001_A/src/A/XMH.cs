// [XMH(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes XMH the framework's Pelvedor.PreserveAttribute.
global using XMH = Pelvedor.PreserveAttribute;
