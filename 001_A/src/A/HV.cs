// [HV(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes HV the framework's Pelvedor.PreserveAttribute.
global using HV = Pelvedor.PreserveAttribute;
