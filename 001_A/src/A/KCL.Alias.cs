// KCL is the name that the UrlCache copies in this folder (ICL, a copy of Pelvedor's DFI) give to A.ExceptionCallback
// (A/KCL.cs names it so; built from CLJ.cs): a parse error callback taking the exception as an object.
global using KCL = A.ExceptionCallback;
