// CXU is the name that copies in this folder (Method's TokenWSItem, the RSS and PDF content module providers) give
// to Pelvedor.InternalDataRequest, the ICacheRequest<string> they hand to a Cache; the alias makes both one class.
global using CXU = Pelvedor.InternalDataRequest;
