// [DK(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes DK the framework's Pelvedor.PreserveAttribute.
global using DK = Pelvedor.PreserveAttribute;
