// UFI is the name that copies of the framework in this folder give to a data request (the error handlers ZFI,
// SSI and AHI.XSV take the request that failed and read its Url, or cast it to the network request): the alias
// makes both names one interface, Pelvedor.IDataRequest.
global using UFI = Pelvedor.IDataRequest;
