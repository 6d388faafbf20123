// TCU is the name that copies of the framework in this folder give to the arguments of a loader's completion
// (YCU.Z, BootLoader.Completed): the alias makes both names one class, Pelvedor.CompletedEventArgs.
global using TCU = Pelvedor.CompletedEventArgs;
