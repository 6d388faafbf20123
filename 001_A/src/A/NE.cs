// NE is the name that copies of the framework in this folder give to Pelvedor.DWTextField, the input field
// that a validator checks and a checkout form fills; the alias makes both names one class.
global using NE = Pelvedor.DWTextField;
