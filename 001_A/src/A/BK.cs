// [BK(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes BK the framework's Pelvedor.PreserveAttribute.
global using BK = Pelvedor.PreserveAttribute;
