// DDI is the name that the item collection copies (IItemCollection's ItemsLoaded, AQC's WJ, AQI's JQJ, raised with no
// arguments) give to the delegate A.ItemsLoadedHandler (A/LWL.cs), as LWL is for the gallery copies; the alias makes both
// one delegate. DDI.N of TRI and SBI is another name.
global using DDI = A.ItemsLoadedHandler;
