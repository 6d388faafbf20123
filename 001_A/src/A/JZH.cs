// [JZH(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes JZH the framework's Pelvedor.PreserveAttribute.
global using JZH = Pelvedor.PreserveAttribute;
