// [JZX(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes JZX the framework's Pelvedor.PreserveAttribute.
global using JZX = Pelvedor.PreserveAttribute;
