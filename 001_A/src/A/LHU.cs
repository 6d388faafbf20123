// LHU is the name that copies in this folder (DFI, a copy of BaseDataSource, TFI, HPI, InstagramRequest) give to
// Pelvedor.IDataRequest, the request a UrlCache reports its failures and data age for; the alias makes both one type.
global using LHU = Pelvedor.IDataRequest;
