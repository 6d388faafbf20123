// OMK is the name that the copy A/BMK gives to VTQuestion (the question a VTAnswer copy answers); the alias makes both one class.
global using OMK = Pelvedor.VTQuestion;
