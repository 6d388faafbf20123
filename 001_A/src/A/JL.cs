// JL is the name that copies of the framework in this folder give to CoffeeEncryption (the data files' codec);
// the alias makes both names one class.
global using JL = global::CoffeeEncryption;
