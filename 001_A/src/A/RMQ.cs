// [RMQ(AllMembers=true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes RMQ the framework's Pelvedor.PreserveAttribute.
global using RMQ = Pelvedor.PreserveAttribute;
