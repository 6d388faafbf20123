// QFI is the name that AHI, HHI and UDI (copies of the framework's cached data sources) give to a download request
// (url, file name, folder, credential, headers): the alias makes both names one class, Pelvedor.NetworkRequest.
global using QFI = Pelvedor.NetworkRequest;
