// GYA is the name that copies of TypeSignature in this folder (FZL, HYA, NZL) give to Pelvedor.SignatureType; the
// alias makes both one enum.
global using GYA = Pelvedor.SignatureType;
