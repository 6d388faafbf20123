// RAL is the name that the UrlCache copies in this folder (NPL, QCache, ICL) give to A.RequestFailedHandler
// (A/RAL.cs): the failure callback of a cache request, with the exception and the failed request.
global using RAL = A.RequestFailedHandler;
