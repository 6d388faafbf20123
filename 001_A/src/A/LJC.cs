// LJC is the name that the scheduler copies in this folder (ICommandScheduler in RKC.cs.cs, RNQ, NJQ) give to
// Pelvedor.ArgumentStore, the arguments handed with a scheduled command; the alias makes both one class.
global using LJC = Pelvedor.ArgumentStore;
