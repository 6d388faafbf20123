// HSE is the name that copies of the framework in this folder give to Pelvedor.NetworkRequest (built from a url, a
// file name, a folder, credentials and headers; the Request of a refreshable data holder): the alias makes both
// names one class.
global using HSE = Pelvedor.NetworkRequest;
