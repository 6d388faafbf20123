// VHI is the name that copies in this folder give to Pelvedor.ArgumentStore, the arguments handed with a scheduled
// command, a local notification or a content-lock unlock; the alias makes both one class.
global using VHI = Pelvedor.ArgumentStore;
