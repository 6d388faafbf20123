// AAL is the name that copies of the framework (WebserviceDataProvider, IVL, MVL, PdfDrawingView, LastFMRequest, ...)
// give InternalDataRequest, the cache request built from an id, a URL, a file name and a directory.
global using AAL = Pelvedor.InternalDataRequest;
