// CAL is the name that copies of the framework in this folder give to A.IDownloadRequest (Url, OutputPath),
// which FileDownloadRequest and CustomDownloadRequest implement; the alias makes both names one interface.
global using CAL = A.IDownloadRequest;
