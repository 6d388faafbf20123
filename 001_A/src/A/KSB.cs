// KSB is the name that copies in this folder give to Pelvedor.ArgumentStore, the arguments handed with a local
// notification or a content-lock unlock; the alias makes both one class.
global using KSB = Pelvedor.ArgumentStore;
