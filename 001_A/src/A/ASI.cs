// ASI is the name that MSI (a copy of Pelvedor.TypeRepository) gives to the kind of members a type signature
// caches (properties, fields, methods, constructors): the alias makes both names one enum, Pelvedor.SignatureType.
global using ASI = Pelvedor.SignatureType;
