// WKQ is the failed request handed to the error delegates of A.QDQ and A.ZWQ; the repeat ULJ.cs and KYJ's
// FeedErrorHandler name it IFileRequest: the alias makes both names one interface, A.IFileRequest.
global using WKQ = A.IFileRequest;
