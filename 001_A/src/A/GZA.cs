// [GZA(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes GZA the framework's Pelvedor.PreserveAttribute.
global using GZA = Pelvedor.PreserveAttribute;
