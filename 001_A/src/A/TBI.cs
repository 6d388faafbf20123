// [TBI(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes TBI the framework's Pelvedor.PreserveAttribute.
global using TBI = Pelvedor.PreserveAttribute;
