// [AHE(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes AHE the framework's Pelvedor.PreserveAttribute.
global using AHE = Pelvedor.PreserveAttribute;
