// SOH is the request of IRequestHolder (its repeat IRequestHolder.OtherVersion.cs names it Pelvedor.NetworkRequest) and of the
// page handlers' downloads (new SOH(url, file, folder, credential, headers)): the alias makes SOH that class.
global using SOH = Pelvedor.NetworkRequest;
