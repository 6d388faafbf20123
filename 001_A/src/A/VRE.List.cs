// VRE without type arguments is the list definition of HHE (a copy of IAMFilter), of the CMSList filters and of
// EDW's readers; the alias makes it the framework's Pelvedor.CMSList. The generic VRE<H> (A/VRE.cs) is another type.
global using VRE = Pelvedor.CMSList;
