// [GKO(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes GKO the framework's Pelvedor.PreserveAttribute.
global using GKO = Pelvedor.PreserveAttribute;
